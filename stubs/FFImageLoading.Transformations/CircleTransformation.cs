// Stand-in for the Xamarin.FFImageLoading.Transformations package (not served here): the circle
// crop that DetailPage names. Nothing is drawn on the host.
namespace FFImageLoading.Transformations
{
    public class CircleTransformation
    {
    }
}
