using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace landavex.Tests
{
    /// <summary>ENTRATA and USCITA from the detail page: sent online, confirmed when doubled, kept offline.</summary>
    public class AttendanceTests
    {
        private static void LogIn(AppProcess host, string badge)
        {
            host.Send("tap SCANSIONA BADGE");
            host.Send("scan " + badge);
        }

        /// <summary>After the command the detail page is no longer busy and ENTRATA and USCITA are enabled.</summary>
        private static void ExpectButtonsEnabledAfter(AppProcess host, string command)
        {
            // Starting at the echo of the command and ending at the USCITA button confines the
            // captured text to the screen printed after that command, so an earlier busy screen
            // cannot fail the checks.
            var screen = host.Expect("> " + command, "| [ USCITA ]");
            Assert.DoesNotContain("[busy]", screen);
            Assert.DoesNotContain("(disabled)", screen);
        }

        private static JArray SavedAttendances(string dataFolder)
        {
            // Attendances in the saved file holds the records kept for a later send.
            return (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "landavex.json")))["Attendances"];
        }

        [Fact]
        public void AClockInOnlineGoesToTheServerWithThePositionAndIsListedFirstAtTheNextLogin()
        {
            using var server = AppProcess.Server(out var baseApi);
            using var host = new AppProcess("host", "", baseApi);

            host.Send("gps 45.07 7.68");
            LogIn(host, "B001");
            host.Send("tap ENTRATA");
            host.Expect("[busy]", "| Successo", "| Timbratura effettuata con successo");
            server.Expect("recorded: technician 1 Entrata", "at 45.07,7.68");
            host.Send("tap OK");
            LogIn(host, "B001");
            host.Send("tap USCITA");
            host.Expect("| Entrata (Green) | ", "| Successo");
            host.Send("tap OK");
            LogIn(host, "B001");

            Assert.Matches(@"\| Uscita \(Red\) \| \d\d/\d\d/\d{4} \| \d\d:\d\d:\d\d\r?\n\| Entrata \(Green\)", host.Expect("| Uscita (Red)", "| Entrata (Green)"));
        }

        [Fact]
        public void TheSameTypeAsTheLastClockInIsAskedFirstNoSendsNothingAndSiSends()
        {
            using var server = AppProcess.Server(out var baseApi);
            using var host = new AppProcess("host", "", baseApi);
            LogIn(host, "B002");
            host.Send("tap ENTRATA");
            // No gps command was sent to this host, so the test expects the position 0,0.
            server.Expect("recorded: technician 2 Entrata", "at 0,0");
            host.Send("tap OK");
            LogIn(host, "B002");

            host.Send("tap ENTRATA");
            host.Expect("ALERT: Attenzione", "Si sta tentando di effettuare una doppia entrata. Procedere comunque?", "[ Sì ]  [ No ]");
            host.Send("tap No");
            ExpectButtonsEnabledAfter(host, "tap No");
            host.Send("tap ENTRATA");
            host.Expect("ALERT: Attenzione");
            host.Send("tap Sì");
            host.Expect("| Successo");

            server.Expect("recorded: technician 2 Entrata");
            // Waiting for the second recorded line first keeps the count from being taken too
            // early. Exactly two proves the No tap sent nothing.
            Assert.Equal(2, Regex.Matches(server.Output, "recorded:").Count);
        }

        [Fact]
        public void RefusedSendsEndInAnErrorWithTheButtonsEnabledAgainAndARefusedBackupStaysSaved()
        {
            using var server = AppProcess.Server(out var baseApi);
            var dataFolder = AppProcess.NewDataFolder();
            Directory.CreateDirectory(dataFolder);
            File.WriteAllText(Path.Combine(dataFolder, "landavex.json"),
                "{\"Users\":[{\"Token\":\"B777\",\"IdTechnician\":1,\"Name\":\"Ex Tecnico\",\"Address\":\"Via Lagrange 3\",\"Birthday\":\"19800101\",\"City\":\"Torino\"}],\"Attendances\":[]}");
            using var unknownBadge = new AppProcess("host", "", baseApi, dataFolder);
            unknownBadge.Send("offline");
            LogIn(unknownBadge, "B777");
            unknownBadge.Expect("| Ex Tecnico");
            unknownBadge.Send("online");
            unknownBadge.Send("tap ENTRATA");
            unknownBadge.Expect("| Errore", "| Si è verificato un errore imprevisto. Riprovare");
            unknownBadge.Send("tap OK");
            ExpectButtonsEnabledAfter(unknownBadge, "tap OK");

            unknownBadge.Send("offline");
            unknownBadge.Send("tap ENTRATA");
            unknownBadge.Expect("| Successo");
            unknownBadge.Send("online");
            unknownBadge.Send("gps 0 0");
            // The echo of the later gps command marks a point after going online, and the refused
            // record must still be the only one saved.
            unknownBadge.Expect("> gps 0 0");
            Assert.Single(SavedAttendances(dataFolder));

            using var unreachable = new AppProcess("host", "", baseApi);
            LogIn(unreachable, "B001");
            unreachable.Expect("| Mario Rossi");
            server.Dispose();
            unreachable.Send("tap USCITA");
            unreachable.Expect("[Crashes] TrackError AttendanceException", "| Errore");
            unreachable.Send("tap OK");
            ExpectButtonsEnabledAfter(unreachable, "tap OK");
            // Output stays readable after disposal, so this check covers the sends of both hosts.
            Assert.DoesNotContain("recorded:", server.Output);
        }

        [Fact]
        public void OfflineTheRecordIsSavedAndOnReconnectSentWithItsOriginalTime()
        {
            using var server = AppProcess.Server(out var baseApi);
            var dataFolder = AppProcess.NewDataFolder();
            using var host = new AppProcess("host", "", baseApi, dataFolder);
            LogIn(host, "B003");
            host.Expect("| Paolo Verdi");

            host.Send("offline");
            host.Send("gps 44.99 7.64");
            host.Send("tap ENTRATA");
            host.Expect("| Successo");
            var saved = SavedAttendances(dataFolder).Single();
            Assert.Equal(("Entrata", 44.99, 7.64), ((string)saved["Attendance"], (double)saved["Lat"], (double)saved["Lon"]));
            host.Send("online");
            host.Send("gps 0 0");
            host.Expect("> gps 0 0");

            var date = ((int)saved["Date"]).ToString("D8");
            var time = ((int)saved["Time"]).ToString("D6");
            server.Expect($"recorded: technician 3 Entrata {date[6..]}/{date[4..6]}/{date[..4]} {time[..2]}:{time[2..4]}:{time[4..]} at 44.99,7.64");
            // Once the record is sent, it is expected to leave the saved file.
            Assert.Empty(SavedAttendances(dataFolder));
        }
    }
}
