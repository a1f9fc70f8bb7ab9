/*
 * Binds DetailPage to the session and the presenter. The send command turns the ENTRATA and USCITA
 * buttons off before it passes the tapped value on, and only EnableEntries turns them back on.
 * While the page is shown, a one-second timer refreshes ClockText. The user fields read
 * SessionManager on every get but raise no change notification, so a binding shows what was read
 * when it was applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
namespace landavex {

    /// <summary>
    /// Binding context of DetailPage and its IDetailView: shows the session's technician and
    /// hands the ENTRATA and USCITA taps to the presenter.
    /// </summary>
    public class DetailPageViewBinder : IDetailView, INotifyPropertyChanged {

        private DetailPage _page = null;
        private IDetailInputActionPresenter _presenter = null;
        private bool _entriesEnabled = true;
        private bool _clockRunning = false;
        private string _clockText = DateTime.Now.ToString("HH:mm:ss");

        public event PropertyChangedEventHandler PropertyChanged;

        public DetailPageViewBinder(DetailPage page) {
            _page = page;
            // The presenter gets this view, which is how it reaches CurrentPage and EnableEntries.
            _presenter = new DetailPresenter(this);
            SendAttendanceCommand = new Command<string>(value => {
                EntriesEnabled = false;
                _presenter.ActionSendAttendanceStarted(value);
            });
            _page.Appearing += (sender, e) => {
                // Each appearance starts its own timer, which runs until a tick finds the flag
                // cleared by Disappearing.
                _clockRunning = true;
                Device.StartTimer(TimeSpan.FromSeconds(1), () => {
                    ClockText = DateTime.Now.ToString("HH:mm:ss");
                    return _clockRunning;
                });
            };
            _page.Disappearing += (sender, e) => _clockRunning = false;
        }

        public Page CurrentPage => _page;

        public void EnableEntries() {
            EntriesEnabled = true;
        }

        private UserModel User => SessionManager.Instance.UserData;

        public string UserName => User?.Name;

        /// <summary>
        /// With no user this gives ", ", because C# concatenates a null string as an empty one.
        /// </summary>
        public string UserAddress => User?.Address + ", " + User?.City;

        public string UserBirthday => User?.BirthdayFormatted;

        public List<Attendance> UserAttendanceList => User?.Attendances;

        /// <summary>
        /// With no user or no list, the lifted comparison null &gt; 0 is false instead of throwing.
        /// </summary>
        public bool UserInformationListIsPopulated => UserAttendanceList?.Count > 0;

        public string EntranceText => "Entrata";

        public string ExitText => "Uscita";

        public ICommand SendAttendanceCommand { get; }

        public bool EntriesEnabled {
            get => _entriesEnabled;
            set {
                _entriesEnabled = value;
                OnPropertyChanged();
            }
        }

        public string ClockText {
            get => _clockText;
            set {
                _clockText = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
