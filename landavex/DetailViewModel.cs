/*
 * Holds a single attendance record. A record is built either fresh, from the session's technician
 * and the local clock, or restored from an AttendanceBackupModel. GenerateAttendanceRequest then
 * maps it, together with the session token, into the request sent to the server.
 */
using System;


namespace landavex {

    public class DetailViewModel {

        #region Properties
        public int IdTechnician { get; set; }

        public string Attendance { get; set; }

        public int Date { get; set; }

        public int Time { get; set; }

        /// <summary>
        /// Lat and Lon stay 0 until the interactor fills them in.
        /// </summary>
        public double Lat { get; set; }

        public double Lon { get; set; }
        #endregion Properties

        #region Constructors
        public DetailViewModel(string attendance) {
            
            // Requires SessionManager.Instance.UserData to be set.
            IdTechnician = SessionManager.Instance.UserData.IdTechnician;
            this.Attendance = attendance;
            // The clock is read once, so Date and Time describe the same instant.
            DateTime dateTime = DateTime.Now;
            int value;
            Date = int.TryParse(dateTime.ToString("yyyyMMdd"), out value) ? value : 0;
            // The time is stored as an HHmmss integer, so 9:05:07 becomes 90507 because the
            // leading zero is lost; Date is an eight-digit yyyyMMdd integer. A value falls back to
            // 0 only if parsing fails.
            Time = int.TryParse(dateTime.ToString("HHmmss"), out value) ? value : 0;

        }

        /// <summary>
        /// Copies every field, including the stored coordinates, so a restored record keeps its
        /// original timestamp and position.
        /// </summary>
        public DetailViewModel(AttendanceBackupModel model) {
            IdTechnician = model.IdTechnician;
            this.Attendance = model.Attendance;
            Date = model.Date;
            Time = model.Time;
            Lat = model.Lat;
            Lon = model.Lon;
        }
        #endregion Constructors

        /// <summary>
        /// The action string is supplied by the caller; the attendance text is sent as Description.
        /// </summary>
        public AttendanceModelRequest GenerateAttendanceRequest(string action) {
            return new AttendanceModelRequest() {
                Action = action,
                Token = SessionManager.Token,
                IdTechnician = IdTechnician,
                Description = Attendance,
                Date = Date,
                Time = Time,
                Lat = Lat,
                Lon = Lon
            };
        }
    }
}
