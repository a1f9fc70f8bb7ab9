using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace landavex.Tests
{
    /// <summary>Badge login from the home page, online against the server stand-in and offline.</summary>
    public class LoginTests
    {
        [Fact]
        public void AKnownBadgeOnlineShowsTheTechniciansDetailPage()
        {
            using var server = AppProcess.Server(out var baseApi);
            using var host = new AppProcess("host", "", baseApi);

            host.Send("tap SCANSIONA BADGE");
            host.Send("scan B001");
            var detail = host.Expect("| Mario Rossi", "| Via Roma 1, Torino", "| 12/03/1985", "| [ ENTRATA ]", "| [ USCITA ]", "| Ultime Timbrature", "------");

            Assert.DoesNotContain("(disabled)", detail);
            Assert.DoesNotContain(" | ", detail);
            Thread.Sleep(2500);
            // After 2.5 seconds, at least two different clock times must have been printed.
            Assert.True(Regex.Matches(host.Output, @"\| \d\d:\d\d:\d\d \(White\)").Select(m => m.Value).Distinct().Count() >= 2, "the clock does not tick");
        }

        [Fact]
        public void AnUnknownBadgeOrAnUnreachableServerShowsAnAlertAndTheHomePageStays()
        {
            using var server = AppProcess.Server(out var baseApi);
            using var host = new AppProcess("host", "", baseApi);
            // FreePort stops its listener before returning, so nothing listens on that port and
            // this host's requests cannot connect.
            using var unreachable = new AppProcess("host", "", "http://127.0.0.1:" + AppProcess.FreePort() + "/api/work");

            host.Send("tap SCANSIONA BADGE");
            host.Send("scan B999");
            host.Expect("| POPUP", "| Errore", "| Badge non riconosciuto");
            host.Send("tap OK");
            host.Expect("| Gestore Presenze VELLENO", "| [ SCANSIONA BADGE ]");
            // An alert closed by the back button leaves the scanner opened after it alone.
            host.Send("tap SCANSIONA BADGE");
            host.Send("scan B999");
            host.Expect("| Badge non riconosciuto");
            host.Send("back");
            host.Send("tap SCANSIONA BADGE");
            host.Expect("> back", "| (camera: scanning)");
            Thread.Sleep(8500);
            host.Send("scan B001");
            host.Expect("| Mario Rossi");

            unreachable.Send("tap SCANSIONA BADGE");
            unreachable.Send("scan B001");
            // The crash report is expected to name the exception, the calling method, the
            // connection type and the message, in this order.
            unreachable.Expect("[Crashes] TrackError LoginException", "CallerMethod = OnBadgeScanned", "Active Connections = WiFi", "ERR.Message = ",
                "| POPUP", "| Errore");
            unreachable.Send("tap OK");
            unreachable.Expect("| [ SCANSIONA BADGE ]");
        }

        [Fact]
        public void OfflineABadgeSavedOnlineBeforeLogsInAndAnUnknownOneDoesNot()
        {
            var dataFolder = AppProcess.NewDataFolder();
            // The using block stops both processes before the restart, so the new host reads the
            // file saved by the online login. With no base API given, LANDAVEX_BASE_API is not set
            // for it.
            using (var server = AppProcess.Server(out var baseApi))
            using (var online = new AppProcess("host", "", baseApi, dataFolder))
            {
                online.Send("tap SCANSIONA BADGE");
                online.Send("scan B001");
                online.Expect("| Mario Rossi");
            }

            using var restarted = new AppProcess("host", "", null, dataFolder);
            restarted.Send("offline");
            restarted.Send("tap SCANSIONA BADGE");
            restarted.Send("scan B002");
            // B002 never logged in with this data folder, so offline it gets the no-connection
            // message instead of a page.
            restarted.Expect("| Ops!", "| La connessione ad internet non sembra essere attiva sul tuo dispositivo.");
            restarted.Send("tap OK");
            restarted.Send("tap SCANSIONA BADGE");
            restarted.Send("scan B001");
            restarted.Expect("| Mario Rossi", "| Via Roma 1, Torino", "| 12/03/1985", "| [ ENTRATA ]");
        }

        [Fact]
        public void TheClientSendsTheRequestAsTheFromDeviceField()
        {
            using var server = AppProcess.Server(out var baseApi);
            // This is set in the test process itself because the Client is built here, not in a
            // child process.
            System.Environment.SetEnvironmentVariable("LANDAVEX_BASE_API", baseApi);
            var client = new Client();

            client.PrepareFromDeviceRequest(HttpMethod.Post, ClientConstants.Attendance.Resource.ResourcePath, new AttendanceModelRequest
            {
                Action = "sendAttendance", Token = "B001", IdTechnician = 1, Description = "Uscita", Date = 20261201, Time = 90507, Lat = 45.07, Lon = 7.68
            });
            var response = client.SendRequest().Result;

            Assert.Equal("{\"ResponseOk\":true}", response.Content.ReadAsStringAsync().Result);
            server.Expect("recorded: technician 1 Uscita 01/12/2026 09:05:07 at 45.07,7.68");
        }
    }
}
