/*
 * Shows a popup with a header and message and removes it after eight seconds unless its close
 * button was pressed first. The page is its own binding context, so its Header and Message setters
 * feed the view, and SetTexts can replace both while it is open.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace landavex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomAlert : PopupPage
    {
        private bool _isClosed;
        private string _header;
        private string _message;

        public CustomAlert(string header, string message)
        {
            InitializeComponent();
            // Bindings resolve against this page's own Header and Message properties.
            BindingContext = this;
            Header = header;
            Message = message;
            _isClosed = false;
            // Returning false makes the timer fire only once; _isClosed tracks only the button, so
            // a popup closed some other way still gets a late Close call.
            Device.StartTimer(TimeSpan.FromSeconds(8), () =>
            {
                if (!_isClosed)
                {
                    Close();
                }

                return false;
            });
        }

        private void Close_Clicked(object sender, EventArgs e)
        {
            _isClosed = true;
            Close();
        }

        public void SetTexts(string header, string message)
        {
            Header = header;
            Message = message;
        }

        private async void Close()
        {
            try
            {
                // Removes this alert, not whatever popup is on top; the exception when it is already
                // closed (by the background or the back button) is discarded, since async void has
                // no caller to observe it.
                await Navigation.RemovePopupPageAsync(this);
            }
            catch
            {
            }
        }

        public string Header
        {
            get => _header;
            set
            {
                _header = value;
                // A null property name reports every property as changed, not just Header.
                OnPropertyChanged(null);
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged(null);
            }
        }
    }
}
