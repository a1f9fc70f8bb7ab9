// Stand-in for the device plugins Xam.Plugin.Connectivity, Plugin.Permissions and
// Xam.Plugin.Geolocator (not served here): the network state and the position are what the host
// (or a test) sets; a permission request is granted.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        private bool _isConnected = true;

        public event EventHandler ConnectivityChanged;

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                _isConnected = value;
                ConnectivityChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IEnumerable<string> ConnectionTypes => IsConnected ? new[] { "WiFi" } : new string[0];
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static Permissions Current { get; } = new Permissions();
    }

    public class Permissions
    {
        private readonly HashSet<Permission> _granted = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(_granted.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Unknown);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            // Always false here; on Android the real plugin gives true after the user has denied
            // the permission once.
            return Task.FromResult(false);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                _granted.Add(permission);
                results[permission] = PermissionStatus.Granted;
                Console.WriteLine("[Permissions] granted: " + permission);
            }
            return Task.FromResult(results);
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static Geolocator Current { get; } = new Geolocator();
    }

    public class Geolocator
    {
        /// <summary>The device's fix; null while it has none.</summary>
        public Position Position { get; set; }

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            // Ignores the timeout, token and heading and returns at once; the real plugin waits
            // for a fix from the device.
            return Task.FromResult(Position);
        }
    }
}
