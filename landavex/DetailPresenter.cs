/*
 * Drives the attendance detail screen. The constructor builds the router and an interactor wired
 * back to this presenter. ActionSendAttendanceStarted marks the page busy, asks for confirmation
 * when the same attendance type as the latest recorded one is repeated, then builds a fresh view
 * model and starts the send. The interactor's callbacks clear the busy flag, show a popup,
 * re-enable entries, and navigate back only after a success.
 */
namespace landavex {
    public class DetailPresenter : IDetailDataPresenter, IDetailInputActionPresenter, IDetailOutputActionPresenter {

        private IDetailView _view = null;
        private IDetailRouter _router = null;

        DetailViewModel _viewModel = null;

        IDetailInteractor Interactor;

        #region Constructors

        public DetailPresenter(IDetailView view) {
            this._view = view;
            this._router = new DetailRouter(this._view);
            Interactor = new DetailInteractor(this);
        }

        #endregion Constructors

        /// <summary>
        /// The busy flag is raised before the confirmation prompt. If the user declines, this
        /// method clears it and re-enables entries itself, because no interactor callback will run
        /// to do it.
        /// </summary>
        public async void ActionSendAttendanceStarted(string value) {
            _view.CurrentPage.IsBusy = true;
            bool ok = true;
            if (CheckLastAttendance(value)) {
                // The prompt returns true only for the "Sì" button, so any other answer cancels
                // the send.
                ok = await _router.Message("Attenzione", "Si sta tentando di effettuare una doppia " + value.ToLower() + ". Procedere comunque?");
            }
            if (ok) {
                // The timestamp is taken when the view model is built, after any confirmation, so
                // time spent on the prompt is not recorded.
                _viewModel = new DetailViewModel(value);
                Interactor?.DoSendAttendance(_viewModel);
            }
            else {
                _view.CurrentPage.IsBusy = false;
                _view.EnableEntries();
            }
        }

        public void ActionSendAttendanceEndedWithError(AttendanceException exception) {
            _view.CurrentPage.IsBusy = false;
            _router.SuccessMessage("Errore", "Si è verificato un errore imprevisto. Riprovare");
            _view.EnableEntries();
        }

        public void ActionSendAttendanceEndedWithSuccess() {
            _view.CurrentPage.IsBusy = false;
            _router.SuccessMessage("Successo", "Timbratura effettuata con successo");
            _view.EnableEntries();
            // The page is popped only on success; after an error the user stays on the screen to
            // retry.
            _router.GoBack();
        }

        private bool CheckLastAttendance(string value) {
            // Attendances[0] is the most recent entry; an empty or missing list has none to repeat.
            return (SessionManager.Instance.UserData?.Attendances?.Count > 0) && SessionManager.Instance.UserData.Attendances[0].Description.Equals(value, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
