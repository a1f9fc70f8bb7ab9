/*
 * Start page that turns a scanned badge into a session and opens DetailPage. It checks permissions
 * on its first appearance only. The scan button pushes the scanner as a popup and waits for its
 * callback. When connected, a code logs in through the server; when not, it logs in through badges
 * saved by earlier online logins. Each failure ends in an alert popup, and IsBusy marks the wait.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace landavex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Set before the await, so an appearance while the permission dialog is open does not ask
        /// again.
        /// </summary>
        private bool _permissionsChecked;

        public HomePage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!_permissionsChecked)
            {
                _permissionsChecked = true;
                await App.CheckPermissions();
            }
        }

        private async void OnScanClicked(object sender, EventArgs e)
        {
            var scanner = new CustomScannerPage();
            scanner.CallbackEvent += OnBadgeScanned;
            await Navigation.PushPopupAsync(scanner);
        }

        /// <summary>
        /// An empty code means the scanner was closed. Otherwise the badge logs in, online through
        /// the server, offline through the badges saved on the device.
        /// </summary>
        private async void OnBadgeScanned(object sender, object e)
        {
            var code = e as string;
            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            IsBusy = true;
            try
            {
                // The scanner pops itself after this callback returns; yielding first lets it close
                // before an alert or a page is pushed over it.
                await Task.Yield();
                // Connectivity is read once per scan; when offline, the server is not tried at
                // all.
                if (RemoteDataManager.Instance.IsConnected)
                {
                    var result = await RemoteDataManager.Instance.LoginDataService.DoLogin(code);
                    if (result.Event == OutcomeEvents.error)
                    {
                        App.TrackError(result.Error);
                        ShowAlert("Errore", "Si è verificato un errore imprevisto. Riprovare");
                    }
                    else if (!result.Element.ResponseOk)
                    {
                        // The server answered but rejected the badge, so nothing is tracked as an
                        // error.
                        ShowAlert("Errore", "Badge non riconosciuto");
                    }
                    else
                    {
                        // Saves the badge for offline logins before DetailPage opens.
                        SessionManager.Instance.Login(result.Element, code);
                        await Navigation.PushAsync(new DetailPage());
                    }
                }
                else if (SessionManager.Instance.OfflineLogin(code))
                {
                    await Navigation.PushAsync(new DetailPage());
                }
                else
                {
                    // Offline, and this badge never logged in online on this device.
                    ShowAlert(GenericExceptionErrors.DeviceInternetConnectionErrorTitle, GenericExceptionErrors.DeviceInternetConnectionErrorMessage);
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
                ShowAlert("Errore", "Si è verificato un errore imprevisto. Riprovare");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void ShowAlert(string title, string message)
        {
            // Not awaited: the handler goes on at once, so its finally block clears IsBusy while
            // the alert is still showing.
            Navigation.PushPopupAsync(new CustomAlert(title, message));
        }
    }
}
