/*
 * Builds a read-only user profile from either an online login result or an offline backup. Only
 * the login path copies attendances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace landavex
{
    public class UserModel
    {
        public UserModel(LoginModel loginModel)
        {
            // Login success is copied from the server response.
            LoginUser = loginModel.ResponseOk;
            IdTechnician = loginModel.IdTechnician;
            Name = loginModel.Name;
            Address = loginModel.Address;
            Birthday = loginModel.Birthday;
            City = loginModel.City;
            Attendances = loginModel.Attendances;
        }

        public UserModel(UserBackupModel offlineModel)
        {
            // Offline profiles always count as logged in, and Attendances stays null.
            LoginUser = true;
            IdTechnician = offlineModel.IdTechnician;
            Name = offlineModel.Name;
            Address = offlineModel.Address;
            Birthday = offlineModel.Birthday;
            City = offlineModel.City;
        }

        public bool LoginUser { get; private set; }
        public int IdTechnician { get; private set; }
        public string Name { get; private set; }
        public string Address { get; private set; }
        public string Birthday { get; private set; }
        public string BirthdayFormatted
        {
            get
            {
                // Converts yyyyMMdd to dd/MM/yyyy, so "19850314" becomes "14/03/1985". Any other
                // shape throws FormatException.
                return DateTime.ParseExact(Birthday, "yyyyMMdd", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
        }
        public string City { get; private set; }
        public List<Attendance> Attendances { get; private set; }
    }
}
