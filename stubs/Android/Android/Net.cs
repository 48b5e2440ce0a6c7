// Stand-in for Android's API: Android.Net.Uri.
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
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
}
