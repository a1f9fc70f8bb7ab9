/*
 * Code-behind for a Xamarin.Forms page that binds to a view binder built from the page itself, and
 * moves two named elements between Landscape and Portrait visual states on every resize.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace landavex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : ContentPage
    {
        DetailPageViewBinder _viewBinder;
        public DetailPage()
        {
            InitializeComponent();
            // The binder is created after InitializeComponent, so the XAML elements exist when it
            // receives this page.
            _viewBinder = new DetailPageViewBinder(this);
            BindingContext = _viewBinder;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A square size counts as Portrait; for example, 800 by 600 gives Landscape.
            var orientation = (width > height) ? "Landscape" : "Portrait";

            VisualStateManager.GoToState(ButtonsBoxView, orientation);
            VisualStateManager.GoToState(ButtonsStack, orientation);
        }
    }
}
