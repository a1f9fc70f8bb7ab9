/*
 * Sets up the application: the constructor loads the XAML, registers theme colors and named Button
 * and Frame styles in the application resources, prepares session data, subscribes to connectivity
 * changes, and shows HomePage inside a NavigationPage. OnStart starts App Center crash and
 * analytics reporting. When connectivity changes and the device is online, the handler asks
 * SessionManager to send backup attendances while holding a write lock owned by this instance.
 * CheckPermissions asks for storage and then location access. TrackError is a static helper that
 * forwards an exception to App Center Crashes with the caller name and the active connection
 * types.
 */
using landavex.Pages;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace landavex
{
    public partial class App : Application
    {
        /// <summary>
        /// The order matters: theme resources are registered before HomePage is built, so resource
        /// lookups made while that page is constructed find these keys.
        /// </summary>
        public App()
        {
            InitializeComponent();

            InitializeTheme();

            // Session data is prepared and the connectivity handler is attached before any page
            // exists.
            InitializeData();
            // HomePage is wrapped in a NavigationPage so other pages can be pushed on top of it.
            // The cast on the next line depends on MainPage being the NavigationPage assigned
            // here.
            MainPage = new NavigationPage(new HomePage());

            (MainPage as NavigationPage).BarBackgroundColor = Color.FromHex(ColorUtility.PrimaryColorHex);
        }
        protected override void OnStart()
        {
            // Starts the Crashes and Analytics services. TrackError sends its reports through
            // Crashes.
            AppCenter.Start("android=APP_CENTER_SECRET_PLACEHOLDER",
                   typeof(Crashes), typeof(Analytics));
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        private const bool TRACK_ERROR = true;
        /// <summary>
        /// This lock is exclusive to each App instance. It stops two runs of the connectivity
        /// handler from sending backups at the same time.
        /// </summary>
        private ReaderWriterLockSlim methodLock =
            new ReaderWriterLockSlim();

        /// <summary>
        /// Storage is handled first and location second. Each is requested only when its status is
        /// not Granted. Any exception from the permission plugin is caught and dropped, and nothing
        /// is returned, so callers cannot tell which permissions were granted.
        /// </summary>
        public static async Task CheckPermissions()
        {
            try
            {
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (storageStatus != PermissionStatus.Granted)
                {
                    // The result of the rationale query is not used, and the request below runs
                    // regardless.
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage);
                    var storageResults = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    // RequestPermissionsAsync returns a dictionary keyed by permission. Indexing
                    // with Permission.Storage reads the outcome for the one permission requested.
                    storageStatus = storageResults[Permission.Storage];
                }

                var locationStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                if (locationStatus != PermissionStatus.Granted)
                {
                    // The location request follows the same steps as storage: the rationale result
                    // is discarded and then the permission is requested.
                    await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location);
                    var locationResults = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                    locationStatus = locationResults[Permission.Location];
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes five color values under string keys, then five named styles. XAML and code must
        /// use these key names exactly to find the entries.
        /// </summary>
        protected void InitializeTheme()
        {
            Current.Resources["primaryColor"] = ColorUtility.PrimaryColorHex;
            Current.Resources["secondaryColor"] = ColorUtility.SecondaryColorHex;
            Current.Resources["primaryTextColor"] = ColorUtility.PrimaryTextColorHex;
            Current.Resources["secondaryTextColor"] = ColorUtility.SecondaryTextColorHex;
            Current.Resources["backgroundColorHexString"] = ColorUtility.BackgroundColorHexString;

            // The default button has a white fill, black 12-point text, a 2-unit border in the
            // primary color, square corners and a requested width of 120. It is centered and
            // expanding on both axes.
            var buttonStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Button.BorderColorProperty,
                        Value = ColorUtility.PrimaryColorHex
                    },
                    new Setter
                    {
                        Property = Button.BackgroundColorProperty,
                        Value = Xamarin.Forms.Color.White
                    },
                    new Setter
                    {
                        Property = Button.WidthRequestProperty,
                        Value = 120d
                    },
                    new Setter
                    {
                        Property = Button.TextColorProperty,
                        Value = Color.Black
                    },
                    new Setter
                    {
                        Property = Button.FontSizeProperty,
                        Value = 12
                    },
                    new Setter
                    {
                        Property = Button.CornerRadiusProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = Button.BorderWidthProperty,
                        Value = 2d
                    },
                    new Setter
                    {
                        Property = Button.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    }
                }
            };

            Current.Resources["buttonStyle"] = buttonStyle;

            // Uses the same size, font and layout as buttonStyle. Only the colors differ:
            // transparent fill, with white text and a white border.
            var buttonWhiteStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Button.BorderColorProperty,
                        Value = Color.White
                    },
                    new Setter
                    {
                        Property = Button.BackgroundColorProperty,
                        Value = Color.Transparent
                    },
                    new Setter
                    {
                        Property = Button.WidthRequestProperty,
                        Value = 120d
                    },
                    new Setter
                    {
                        Property = Button.TextColorProperty,
                        Value = Color.White
                    },
                    new Setter
                    {
                        Property = Button.FontSizeProperty,
                        Value = 12
                    },
                    new Setter
                    {
                        Property = Button.CornerRadiusProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = Button.BorderWidthProperty,
                        Value = 2d
                    },
                    new Setter
                    {
                        Property = Button.HorizontalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    },
                    new Setter
                    {
                        Property = Button.VerticalOptionsProperty,
                        Value = LayoutOptions.CenterAndExpand
                    }
                }
            };

            Current.Resources["buttonWhiteStyle"] = buttonWhiteStyle;

            // A rounded frame with corner radius 20 and padding 10. It has no shadow, a
            // primary-colored border and a secondary-colored fill.
            var frameStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Frame.HasShadowProperty,
                        Value = false
                    },
                    new Setter
                    {
                        Property = Frame.BorderColorProperty,
                        Value = ColorUtility.PrimaryColorHex
                    },
                    new Setter
                    {
                        Property = Frame.BackgroundColorProperty,
                        Value = ColorUtility.SecondaryColorHex
                    },

                    new Setter
                    {
                        Property = Frame.CornerRadiusProperty,
                        Value = 20
                    },
                    new Setter
                    {
                        Property = Frame.PaddingProperty,
                        Value = 10
                    }
                }
            };

            Current.Resources["frameStyle"] = frameStyle;

            // Both the border and the fill are the primary color, and padding is 1 with square
            // corners. Content placed inside therefore shows a 1-unit primary-colored edge around
            // it.
            var frameContainerStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Frame.HasShadowProperty,
                        Value = false
                    },
                    new Setter
                    {
                        Property = Frame.BorderColorProperty,
                        Value = ColorUtility.PrimaryColorHex
                    },
                    new Setter
                    {
                        Property = Frame.BackgroundColorProperty,
                        Value = ColorUtility.PrimaryColorHex
                    },

                    new Setter
                    {
                        Property = Frame.CornerRadiusProperty,
                        Value = 0
                    },
                    new Setter
                    {
                        Property = Frame.PaddingProperty,
                        Value = 1
                    }
                }
            };
            Current.Resources["frameContainerStyle"] = frameContainerStyle;


            // Same as frameStyle except for a white fill.
            var frameButtonStyle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Frame.HasShadowProperty,
                        Value = false
                    },
                    new Setter
                    {
                        Property = Frame.BorderColorProperty,
                        Value = ColorUtility.PrimaryColorHex
                    },
                    new Setter
                    {
                        Property = Frame.BackgroundColorProperty,
                        Value = Color.White
                    },

                    new Setter
                    {
                        Property = Frame.CornerRadiusProperty,
                        Value = 20
                    },
                    new Setter
                    {
                        Property = Frame.PaddingProperty,
                        Value = 10
                    }
                }
            };
            Current.Resources["frameButtonStyle"] = frameButtonStyle;
        }

        /// <summary>
        /// Session data is initialized before the subscription. The connectivity state at startup
        /// does not trigger a send; only later change events do.
        /// </summary>
        public void InitializeData()
        {
            SessionManager.Instance.InitializeData();

            var isConnectedToInternet = ConnectivityStatus.Instance.IsConnected;

            // The event is static and the handler belongs to this instance, so the event keeps
            // this App referenced. InitializeData is public, and each extra call adds another
            // subscription, so the handler would then run once per subscription for every event.
            ConnectivityStatus.EvConnectivityChanged += ConnectivityStatus_EvConnectivityChanged;
        }

        /// <summary>
        /// The event carries no arguments, so the handler reads IsConnected again when it fires.
        /// Going offline does nothing. Coming online sends the backed-up attendances.
        /// </summary>
        private void ConnectivityStatus_EvConnectivityChanged()
        {
            // ReaderWriterLockSlim does not allow recursion by default. Re-entering this handler
            // on the same thread while the lock is held would throw instead of waiting.
            methodLock.EnterWriteLock();
            try
            {
                var isConnected = ConnectivityStatus.Instance.IsConnected;
                if (isConnected)
                {
                    SessionManager.Instance.SendBackupAttendances();
                }
            }
            finally
            {
                // Releasing the lock in finally means an exception from SendBackupAttendances
                // still frees the lock for later events. The exception itself then propagates to
                // whoever raised the event.
                methodLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// A null exception is ignored. callerMethod is filled in by the compiler with the calling
        /// member's name unless the caller passes a value explicitly.
        /// </summary>
        public static void TrackError(Exception e, [CallerMemberName] string callerMethod = null)
        {
            if (e == null)
            {
                return;
            }

            // Connection types are joined with commas, so WiFi plus Cellular gives
            // "WiFi,Cellular". The value is null when the plugin reports no list, and an empty
            // string when the list is empty.
            var activeConnections = CrossConnectivity.Current.ConnectionTypes == null ? null : string.Join(",", CrossConnectivity.Current.ConnectionTypes.ToArray());
            var properties = new Dictionary<string, string>
            {
                { "CallerMethod", callerMethod },
                { "Active Connections", activeConnections },
                { "ERR.Message", e.Message }
            };

            // Sends the exception and its properties to App Center, which OnStart has started.
            Crashes.TrackError(e, properties);
        }
    }
}
