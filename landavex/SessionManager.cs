using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace landavex
{
    /// <summary>
    /// The logged-in technician, the badges saved for offline logins and the attendances waiting
    /// to be sent, the last two kept in one JSON file on the device.
    /// </summary>
    public class SessionManager
    {
        public static SessionManager Instance { get; } = new SessionManager();

        public static string Token { get; set; }

        public UserModel UserData { get; private set; }

        private Backup _backup = new Backup();

        private static readonly string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "landavex.json");

        public void InitializeData()
        {
            if (File.Exists(FilePath))
            {
                _backup = JsonConvert.DeserializeObject<Backup>(File.ReadAllText(FilePath));
            }
        }

        /// <summary>
        /// Online login: the session starts and the badge is saved for later offline logins.
        /// </summary>
        public void Login(LoginModel loginModel, string token)
        {
            UserData = new UserModel(loginModel);
            Token = token;
            _backup.Users.RemoveAll(u => u.Token == token);
            _backup.Users.Add(new UserBackupModel
            {
                Token = token,
                IdTechnician = loginModel.IdTechnician,
                Name = loginModel.Name,
                Address = loginModel.Address,
                Birthday = loginModel.Birthday,
                City = loginModel.City
            });
            Save();
        }

        /// <summary>
        /// Offline login from a saved badge; false when the badge was never seen online.
        /// </summary>
        public bool OfflineLogin(string token)
        {
            var user = _backup.Users.Find(u => u.Token == token);
            if (user == null)
            {
                return false;
            }
            UserData = new UserModel(user);
            Token = token;
            return true;
        }

        public bool OfflineSendAttendance(DetailViewModel detailVM)
        {
            try
            {
                _backup.Attendances.Add(new AttendanceBackupModel
                {
                    IdTechnician = detailVM.IdTechnician,
                    Attendance = detailVM.Attendance,
                    Date = detailVM.Date,
                    Time = detailVM.Time,
                    Lat = detailVM.Lat,
                    Lon = detailVM.Lon
                });
                Save();
                return true;
            }
            catch (Exception e)
            {
                App.TrackError(e);
                return false;
            }
        }

        /// <summary>
        /// Sends every saved attendance and keeps only those the server did not accept; returns
        /// when all were tried.
        /// </summary>
        public void SendBackupAttendances()
        {
            foreach (var backup in _backup.Attendances.ToList())
            {
                var result = RemoteDataManager.Instance.AttendanceDataService.DoSendAttendance(new DetailViewModel(backup)).Result;
                if (result.Event == OutcomeEvents.success && result.Element.ResponseOk)
                {
                    _backup.Attendances.Remove(backup);
                }
            }
            Save();
        }

        private void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_backup));
        }

        private class Backup
        {
            public List<UserBackupModel> Users { get; set; } = new List<UserBackupModel>();
            public List<AttendanceBackupModel> Attendances { get; set; } = new List<AttendanceBackupModel>();
        }
    }
}
