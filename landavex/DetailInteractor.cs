    /*
     * Sends one attendance record. It first reads the device position and stamps it on the view
     * model, then posts the record to the remote attendance service when connected, or hands it to
     * the session for offline sending. The outcome goes back to the presenter through its success
     * or error callbacks. Each error path also logs through App.TrackError.
     */
    using Plugin.Geolocator.Abstractions;
    using System;
namespace landavex {
    public class DetailInteractor : IDetailInteractor {

        /// <summary>
        /// This is the presenter that receives the outcome callbacks. DetailPresenter passes itself
        /// in here, so results come back to the same object that started the send.
        /// </summary>
        private IDetailOutputActionPresenter _presenter = null;


        public DetailInteractor(IDetailOutputActionPresenter presenter) {
            _presenter = presenter;
        }

        /// <summary>
        /// This is async void, so the caller cannot await it and learns the result only through the
        /// presenter callbacks. Any exception thrown along the way, including from the position
        /// lookup or the remote call, lands in the catch below.
        /// </summary>
        public async void DoSendAttendance(DetailViewModel detailVM) {
            try {                
                Position pos = await GeoUtility.GetCurrentPosition(false);
                // A null position does not stop the send; the record goes out with coordinates
                // 0,0.
                detailVM.Lat = pos?.Latitude ?? 0;
                detailVM.Lon = pos?.Longitude ?? 0;
                // Connectivity is checked only after the position lookup has finished.
                if (RemoteDataManager.Instance.IsConnected) {
                    var result = await RemoteDataManager.Instance.AttendanceDataService.DoSendAttendance(detailVM);
                    switch (result.Event) {
                        case OutcomeEvents.success:
                            // ResponseOk false is an error too, so the busy state is cleared on
                            // this path as well.
                            if (result.Element.ResponseOk) {
                                _presenter.ActionSendAttendanceEndedWithSuccess();                                
                            }
                            else {
                                // The exception that is tracked and the one passed to the
                                // presenter are separate instances of the same invalidData type.
                                App.TrackError(new AttendanceException(AttendanceException.Types.invalidData), "DoSendAttendance");
                                _presenter.ActionSendAttendanceEndedWithError(new AttendanceException(AttendanceException.Types.invalidData));
                            }
                            break;
                        case OutcomeEvents.error:
                            App.TrackError(result.Error, "DoSendAttendance");
                            _presenter.ActionSendAttendanceEndedWithError(result.Error);
                            break;
                    }
                }
                else {
                    // A false result means the offline path did not accept the record, and it is
                    // reported to the presenter as a no-internet error with a user-facing message.
                    if (SessionManager.Instance.OfflineSendAttendance(detailVM)) {
                        _presenter.ActionSendAttendanceEndedWithSuccess();
                    }
                    else {

                        _presenter.ActionSendAttendanceEndedWithError(new AttendanceException(AttendanceException.Types.nointernet, 
                            "Internet assente. Controllare la connessione e riprovare."));
                        App.TrackError(new AttendanceException(AttendanceException.Types.nointernet), "DoSendAttendance");
                    }
                }
            }
            catch (Exception ex) {
                // The presenter gets a generic-type exception whatever was thrown; the caught
                // exception itself is passed only to tracking.
                _presenter.ActionSendAttendanceEndedWithError(new AttendanceException(AttendanceException.Types.generic));
                App.TrackError(ex, "DoSendAttendance");
            }
        }
    }
}
