// Stand-in for Android's API: Android.Net.Uri and ConnectivityManager (the stand-in phone is online).
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.AbsolutePath);
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public string Scheme
        {
            get
            {
                var colon = _text.IndexOf(':');
                return colon < 0 ? null : _text.Substring(0, colon);
            }
        }

        /// <summary>The decoded path: for file://x the x.</summary>
        public string Path
        {
            get
            {
                if (_text.StartsWith("file://", StringComparison.Ordinal))
                {
                    return System.Uri.UnescapeDataString(_text.Substring("file://".Length));
                }
                return System.Uri.TryCreate(_text, UriKind.Absolute, out var uri) ? uri.AbsolutePath : _text;
            }
        }

        public override string ToString()
        {
            return _text;
        }
    }

    public class Network : Java.Lang.Object
    {
    }

    /// <summary>The stand-in phone is always online: one active network, and a new default-network callback hears of it at once, as on Android.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public Network ActiveNetwork { get; } = new Network();

        public void RegisterDefaultNetworkCallback(NetworkCallback networkCallback)
        {
            networkCallback.OnAvailable(ActiveNetwork);
        }

        public void UnregisterNetworkCallback(NetworkCallback networkCallback)
        {
        }

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network)
            {
            }

            public virtual void OnLost(Network network)
            {
            }
        }
    }
}
