/*
 * Data carried between the attendance server, the device file and the screens. Login and
 * attendance requests carry an action and the badge token. The answers carry ResponseOk, and a
 * login answer also brings the technician and the attendances listed on the detail page. The
 * backup models keep a logged-in badge's technician for offline login, and an unsent attendance
 * until it can be sent again.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace landavex
{
    /// <summary>
    /// Request and answer bodies of the attendance server and the records kept on the device;
    /// JSON names are the property names.
    /// </summary>
    public class LoginModelRequest
    {
        public string Action { get; set; }
        public string Token { get; set; }
    }

    public class LoginModel
    {
        public bool ResponseOk { get; set; }
        public int IdTechnician { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Birthday { get; set; }
        public string City { get; set; }
        public List<Attendance> Attendances { get; set; }
    }

    public class Attendance
    {
        public string Description { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }

        /// <summary>
        /// Green for an entrance, red for an exit, as the ENTRATA and USCITA buttons.
        /// </summary>
        public Color Color => "Entrata".Equals(Description, StringComparison.InvariantCultureIgnoreCase) ? Color.Green : Color.Red;
    }

    public class AttendanceModelRequest
    {
        public string Action { get; set; }
        public string Token { get; set; }
        public int IdTechnician { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Date and Time are integers in requests and backups, but strings in the server's
        /// Attendance list.
        /// </summary>
        public int Date { get; set; }
        public int Time { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
    }

    public class AttendanceModel
    {
        public bool ResponseOk { get; set; }
    }

    public class UserBackupModel
    {
        /// <summary>
        /// Token is the badge code; SessionManager.Login keeps at most one entry per token, and
        /// OfflineLogin looks users up by it.
        /// </summary>
        public string Token { get; set; }
        public int IdTechnician { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Birthday { get; set; }
        public string City { get; set; }
    }

    public class AttendanceBackupModel
    {
        public int IdTechnician { get; set; }
        public string Attendance { get; set; }
        public int Date { get; set; }
        public int Time { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
    }
}
