// Stand-in for the Xamarin.FFImageLoading.Forms package (not served here): an Image with the
// placeholders and transformations that DetailPage sets. Nothing is drawn on the host.
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public ImageSource LoadingPlaceholder { get; set; }

        public ImageSource ErrorPlaceholder { get; set; }

        public List<object> Transformations { get; } = new List<object>();
    }
}
