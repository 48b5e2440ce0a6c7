/*
 * Polls ConnectivityManager each time ConnectionState is read and keeps no state cache of its own.
 * Start registers a single nested callback for the default network, and Stop unregisters it. The
 * callback reads OnConnected and OnDisconnected only when Android calls it, so handlers can be set
 * or replaced after Start.
 */
using System;
using Android.Content;
using Android.Net;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>
    /// Connected while Android reports an active network. Between Start and Stop, the default-network
    /// callback raises OnConnected when a network becomes available and OnDisconnected when it is lost.
    /// </summary>
    public class PlatformInternetConnectionMonitor : InternetConnectionMonitor
    {
        /// <summary>
        /// Non-null while a callback is registered, which makes it the monitor's started flag.
        /// </summary>
        private NetworkCallback _networkCallback;

        private static ConnectivityManager ConnectivityManager =>
            (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);

        /// <summary>
        /// Counts any active network as connected without testing whether it actually reaches the
        /// internet.
        /// </summary>
        public InternetConnectionStates ConnectionState =>
            ConnectivityManager.ActiveNetwork != null ? InternetConnectionStates.Connected : InternetConnectionStates.Disconnected;

        public Action OnConnected { get; set; }

        public Action OnDisconnected { get; set; }

        public void Start()
        {
            try
            {
                // A second Start would register a second callback and double every event, so it
                // does nothing instead.
                if (_networkCallback != null)
                {
                    return;
                }

                _networkCallback = new NetworkCallback(this);
                // RegisterDefaultNetworkCallback exists only from Android 7 (API 24). Failures are
                // logged and not thrown.
                ConnectivityManager.RegisterDefaultNetworkCallback(_networkCallback);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void Stop()
        {
            try
            {
                if (_networkCallback != null)
                {
                    ConnectivityManager.UnregisterNetworkCallback(_networkCallback);
                    // Cleared so that a later Start registers a new callback.
                    _networkCallback = null;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        private class NetworkCallback : ConnectivityManager.NetworkCallback
        {
            private readonly PlatformInternetConnectionMonitor _monitor;

            public NetworkCallback(PlatformInternetConnectionMonitor monitor)
            {
                _monitor = monitor;
            }

            /// <summary>
            /// Fires when a network becomes the default, including when a new one takes over after
            /// a switch.
            /// </summary>
            public override void OnAvailable(Network network)
            {
                LogManager.Debug("Internet connection available");
                _monitor.OnConnected?.Invoke();
            }

            public override void OnLost(Network network)
            {
                LogManager.Debug("Internet connection lost");
                _monitor.OnDisconnected?.Invoke();
            }
        }
    }
}
