/*
 * Wraps the current page's navigation for the presenter: it pushes popup alerts through
 * Rg.Plugins.Popup, shows yes/no confirmations, and pops the page.
 */
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;
namespace landavex {

    public class DetailRouter : IDetailRouter {

        private IDetailView _view = null;

        public DetailRouter(IDetailView view) {
            this._view = view;
        }

        public void SuccessMessage(string title, string message) {
            CustomAlert popup = new CustomAlert(title, message);
            // The popup push is not awaited, so the method returns before the popup appears; the
            // presenter uses this for error messages as well as success messages.
            _view.CurrentPage.Navigation.PushPopupAsync(popup, true);
        }

        public async void GoBack() {
            await _view.CurrentPage.Navigation.PopAsync();
        }

        public async Task<bool> Message(string title, string message) {
            return await _view.CurrentPage.DisplayAlert(title, message, "Sì", "No");
        }
    }

}
