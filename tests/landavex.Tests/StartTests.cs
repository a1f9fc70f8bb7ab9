/*
 * Starts the app as a host process through AppProcess, sends it taps and waits for the expected
 * output lines, checking the home page, the storage and location grants, and that opening and
 * closing the badge scanner leaves no busy state.
 */
using Xunit;

namespace landavex.Tests
{
    /// <summary>The app started on the host: home page, permissions, the badge scanner.</summary>
    public class StartTests
    {
        [Fact]
        public void TheAppStartsOnTheHomePageAndAsksForStorageAndLocation()
        {
            using var host = new AppProcess("host", "");

            host.Expect("[AppCenter] started: Crashes, Analytics", "[Permissions] granted: Storage", "[Permissions] granted: Location",
                "| Gestore Presenze VELLENO", "| [ SCANSIONA BADGE ]");
        }

        [Fact]
        public void TheScannerOpensOnTheButtonAndChiudiClosesItWithoutALogin()
        {
            using var host = new AppProcess("host", "");
            host.Expect("| [ SCANSIONA BADGE ]");

            host.Send("tap SCANSIONA BADGE");
            host.Expect("| POPUP", "| (camera: scanning)", "| [ Chiudi ]");
            host.Send("tap Chiudi");
            var home = host.Expect("| Gestore Presenze VELLENO", "| [ SCANSIONA BADGE ]");

            // The text returned by Expect after closing must not show the app as busy.
            Assert.DoesNotContain("[busy]", home);
            host.Send("tap SCANSIONA BADGE");
            host.Expect("| (camera: scanning)");
            // Output covers the whole run, so no error may appear at any step.
            Assert.DoesNotContain("Errore", host.Output);
        }
    }
}
