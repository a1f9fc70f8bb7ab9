/*
 * Calls the app's classes directly, without a process or server. The tests check how remote
 * failures map to exception types, how the birthday is formatted, and how a request is built from
 * a saved record.
 */
using Xunit;

namespace landavex.Tests
{
    /// <summary>The rules the jobs rest on that need no platform.</summary>
    public class RulesTests
    {
        [Fact]
        public void FromRemoteExceptionMaps400ToInvalidDataAndAnythingElseToGenericKeepingTheMessage()
        {
            var malformed = new RemoteException(400, "Description mancante");
            // Here 500 stands for any status other than 400, and both mappings keep the remote
            // message.
            var failed = new RemoteException(500, "boom");

            Assert.Equal(AttendanceException.Types.invalidData, AttendanceException.FromRemoteException(malformed).Type);
            Assert.Equal(AttendanceException.Types.generic, AttendanceException.FromRemoteException(failed).Type);
            Assert.Equal(LoginException.Types.invalidData, LoginException.FromRemoteException(malformed).Type);
            Assert.Equal(LoginException.Types.generic, LoginException.FromRemoteException(failed).Type);
            Assert.Equal(ParameterException.Types.invalidData, ParameterException.FromRemoteException(malformed).Type);
            Assert.Equal(ParameterException.Types.generic, ParameterException.FromRemoteException(failed).Type);
            Assert.Equal("Description mancante", AttendanceException.FromRemoteException(malformed).Message);
            Assert.Equal("boom", LoginException.FromRemoteException(failed).Message);
        }

        [Fact]
        public void BirthdayIsShownAsDayMonthYear()
        {
            // Birthday is stored as yyyyMMdd, so 19850312 gives day 12, month 03 and year 1985.
            var user = new UserModel(new UserBackupModel { Birthday = "19850312" });

            Assert.Equal("12/03/1985", user.BirthdayFormatted);
        }

        [Fact]
        public void ASavedRecordIsSentWithItsOwnTimeAndPositionAndTheCurrentToken()
        {
            var saved = new AttendanceBackupModel { IdTechnician = 7, Attendance = "Uscita", Date = 20261201, Time = 90507, Lat = 45.07, Lon = 7.68 };
            // The token is set on the static SessionManager, and the request is expected to take
            // it from there while its other fields come from the saved record.
            SessionManager.Token = "BADGE-7";

            var request = new DetailViewModel(saved).GenerateAttendanceRequest("sendAttendance");

            Assert.Equal(("sendAttendance", "BADGE-7", 7, "Uscita"), (request.Action, request.Token, request.IdTechnician, request.Description));
            Assert.Equal((20261201, 90507, 45.07, 7.68), (request.Date, request.Time, request.Lat, request.Lon));
        }
    }
}
