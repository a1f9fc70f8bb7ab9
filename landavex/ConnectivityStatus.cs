using System;
using Plugin.Connectivity;

namespace landavex
{
    /// <summary>
    /// The device's network state; EvConnectivityChanged is raised whenever the plugin reports a
    /// change.
    /// </summary>
    public class ConnectivityStatus
    {
        public static ConnectivityStatus Instance { get; } = new ConnectivityStatus();

        public static event Action EvConnectivityChanged;

        private ConnectivityStatus()
        {
            CrossConnectivity.Current.ConnectivityChanged += (sender, e) => EvConnectivityChanged?.Invoke();
        }

        public bool IsConnected => CrossConnectivity.Current.IsConnected;
    }
}
