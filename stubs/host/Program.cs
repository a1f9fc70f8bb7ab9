// Stand-in for the Android platform, which does not run here: a console program that does the
// platform's part for Xamarin.Forms (main-thread queue, timers, alerts, page appearing), creates
// and starts the app, prints the screen as text after every change and reads the user's commands,
// one a line: tap TEXT, scan CODE, back, offline, online, gps LAT LON, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace landavex.Host
{
    public static class Program
    {
        private static readonly BlockingCollection<Action> MainQueue = new BlockingCollection<Action>();
        private static readonly ConcurrentDictionary<Timer, bool> Timers = new ConcurrentDictionary<Timer, bool>();
        private static readonly List<AlertArguments> Alerts = new List<AlertArguments>();
        private static int _mainThread;
        private static Application _app;
        private static Page _shownPage;
        private static string _lastScreen;

        public static void Main()
        {
            _mainThread = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName, (page, alert) => Alerts.Add(alert));

            _app = new App();
            _app.SendStart();
            Refresh();
            new Thread(ReadCommands) { IsBackground = true }.Start();
            foreach (var action in MainQueue.GetConsumingEnumerable())
            {
                action();
                Refresh();
            }
        }

        private static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
            {
                if (line.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                var words = line.Split(' ', 2);
                var argument = words.Length > 1 ? words[1].Trim() : "";
                Func<bool> command = words[0] switch
                {
                    "tap" => () => Tap(argument),
                    "scan" => () => Scan(argument),
                    "back" => Back,
                    "offline" => () => SetConnected(false),
                    "online" => () => SetConnected(true),
                    "gps" => () => SetPosition(argument),
                    _ => null
                };
                if (command == null)
                {
                    Console.WriteLine("unknown command; use: tap TEXT, scan CODE, back, offline, online, gps LAT LON, quit");
                    continue;
                }
                // Each command waits up to 10 s for its target to be on screen.
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (!RunOnMainThread(command))
                {
                    if (DateTime.UtcNow > deadline)
                    {
                        Console.WriteLine("not on screen: " + line);
                        break;
                    }
                    Thread.Sleep(100);
                }
            }
            Environment.Exit(0);
        }

        private static bool RunOnMainThread(Func<bool> command)
        {
            var done = new TaskCompletionSource<bool>();
            MainQueue.Add(() =>
            {
                var result = command();
                Refresh();
                done.SetResult(result);
            });
            return done.Task.Result;
        }

        private static bool Tap(string text)
        {
            if (Alerts.Count > 0)
            {
                var alert = Alerts[^1];
                if (text != alert.Accept && text != alert.Cancel)
                {
                    return false;
                }
                Alerts.Remove(alert);
                alert.SetResult(text == alert.Accept);
                return true;
            }
            var button = Visible(TopPage()).OfType<Button>().FirstOrDefault(b => b.Text == text && b.IsEnabled);
            ((IButtonController)button)?.SendClicked();
            return button != null;
        }

        private static bool Scan(string code)
        {
            var scanner = Alerts.Count > 0 ? null : Visible(TopPage()).OfType<ZXingScannerView>().FirstOrDefault(s => s.IsScanning);
            scanner?.RaiseScanResult(new Result(code, null, null, BarcodeFormat.QR_CODE));
            return scanner != null;
        }

        /// <summary>
        /// The device's back button: it cancels an alert, else closes the top popup unless the
        /// popup keeps it, else goes back from the current page.
        /// </summary>
        private static bool Back()
        {
            if (Alerts.Count > 0)
            {
                return Tap(Alerts[^1].Cancel);
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup == null)
            {
                // When the page does not handle back, nothing more happens here; on Android the
                // activity's default back handling then leaves the app.
                _app.MainPage.SendBackButtonPressed();
            }
            else if (!popup.SendBackButtonPressed())
            {
                PopupNavigation.Instance.PopAsync();
            }
            return true;
        }

        private static bool SetConnected(bool connected)
        {
            CrossConnectivity.Current.IsConnected = connected;
            return true;
        }

        private static bool SetPosition(string argument)
        {
            var values = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            CrossGeolocator.Current.Position = new Position { Latitude = values[0], Longitude = values[1] };
            return true;
        }

        private static Page TopPage()
        {
            return PopupNavigation.Instance.PopupStack.LastOrDefault() ?? ((NavigationPage)_app.MainPage).CurrentPage;
        }

        /// <summary>
        /// The platform's part after a change: the page on top of the navigation stack appears,
        /// the one it replaced disappears, and the screen is printed when it looks different.
        /// </summary>
        private static void Refresh()
        {
            var current = ((NavigationPage)_app.MainPage).CurrentPage;
            if (current != _shownPage)
            {
                _shownPage?.SendDisappearing();
                _shownPage = current;
                current.IsPlatformEnabled = true;
                current.SendAppearing();
            }
            var screen = Render();
            if (screen != _lastScreen)
            {
                _lastScreen = screen;
                Console.WriteLine(screen);
            }
        }

        private static string Render()
        {
            var lines = new List<string>();
            var top = TopPage();
            if (Alerts.Count > 0)
            {
                var alert = Alerts[^1];
                lines.Add("ALERT: " + alert.Title);
                lines.Add(alert.Message);
                lines.Add(string.Join("  ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => "[ " + b + " ]")));
            }
            else
            {
                var navigation = (NavigationPage)_app.MainPage;
                lines.Add(top is ContentPage page && page.Title != null
                    ? page.Title + "  (bar " + Describe(navigation.BarBackgroundColor) + ", page " + Describe(page.BackgroundColor) + ")" + (page.IsBusy ? "  [busy]" : "")
                    : "POPUP");
                foreach (var element in Visible(top))
                {
                    switch (element)
                    {
                        case Label label:
                            lines.Add(Describe(label));
                            break;
                        case Button button:
                            lines.Add("[ " + button.Text + " ]" + (button.IsEnabled ? "" : " (disabled)"));
                            break;
                        case ZXingScannerView scanner:
                            lines.Add(scanner.IsScanning ? "(camera: scanning)" : "(camera: off)");
                            break;
                        case ListView list:
                            foreach (var item in list.ItemsSource ?? new object[0])
                            {
                                var cell = (ViewCell)list.ItemTemplate.CreateContent();
                                cell.BindingContext = item;
                                lines.Add(string.Join(" | ", Visible(cell.View).OfType<Label>().Select(Describe)));
                            }
                            break;
                    }
                }
            }
            var border = new string('-', 60);
            return border + Environment.NewLine + string.Join(Environment.NewLine, lines.Select(l => "| " + l)) + Environment.NewLine + border;
        }

        private static IEnumerable<Element> Visible(Element element)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
            {
                yield break;
            }
            yield return element;
            var children = element switch
            {
                ContentPage page => new Element[] { page.Content },
                ContentView view => new Element[] { view.Content },
                Layout layout => ((ILayoutController)layout).Children,
                _ => new Element[0]
            };
            foreach (var child in children.SelectMany(Visible))
            {
                yield return child;
            }
        }

        private static string Describe(Label label)
        {
            return label.Text + (label.TextColor == Color.Default ? "" : " (" + Describe(label.TextColor) + ")");
        }

        private static string Describe(Color color)
        {
            return typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.FieldType == typeof(Color) && f.GetValue(null).Equals(color))?.Name ?? color.ToHex();
        }

        private class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                MainQueue.Add(() => d(state));
            }
        }

        private class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Environment.CurrentManagedThreadId != _mainThread;

            /// <summary>
            /// Fixed at Light; on Android it follows the system's light or dark mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                MainQueue.Add(action);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => MainQueue.Add(() =>
                {
                    if (Timers.ContainsKey(timer) && !callback())
                    {
                        Timers.TryRemove(timer, out var _);
                        timer.Dispose();
                    }
                }), null, interval, interval);
                Timers[timer] = true;
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                // Every named size is 14 here, whatever the size or element type; on Android,
                // Micro, Small, Medium and Large give different sizes.
                return 14;
            }

            public Color GetNamedColor(string name)
            {
                // Every name gives Color.Default here; on Android, names of system colours resolve
                // to those colours.
                return Color.Default;
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // Every view measures as an empty size here, whereas Android measures the native
                // view.
                return new SizeRequest();
            }

            public void QuitApplication()
            {
                Environment.Exit(0);
            }

            // Nothing the app does on this host draws, animates, hashes, stores or opens links.
            public Ticker CreateTicker() => throw new NotSupportedException();

            public string GetHash(string input) => throw new NotSupportedException();

            public string GetMD5Hash(string input) => throw new NotSupportedException();

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        }
    }
}
