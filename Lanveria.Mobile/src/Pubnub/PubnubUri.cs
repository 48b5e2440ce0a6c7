using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanveria.Mobile.Pubnub
{
    /// <summary>
    /// Builds the address of a PubNub call from its host, path segments and query.
    /// </summary>
    public class PubnubUri
    {
        private readonly string _origin;
        private readonly List<string> _path = new List<string>();
        private readonly List<string> _query = new List<string>();

        private PubnubUri(string origin)
        {
            _origin = origin.TrimEnd('/');
        }

        public static PubnubUri Create(bool ssl, string host)
        {
            return new PubnubUri(host.Contains("://") ? host : (ssl ? "https://" : "http://") + host);
        }

        public PubnubUri AddPath(string segment)
        {
            _path.Add(segment);
            return this;
        }

        public PubnubUri AddPath(int segment)
        {
            return AddPath(segment.ToString());
        }

        public PubnubUri AddQueryParam(string name, object value)
        {
            _query.Add($"{name}={value}");
            return this;
        }

        public Uri ToUri()
        {
            var path = string.Join("/", _path.Select(p => PubnubUriEncoder.EncodeUricomponent(p, true)));
            return new Uri($"{_origin}/{path}" + (_query.Count > 0 ? "?" + string.Join("&", _query) : ""));
        }
    }

    public static class PubnubUriEncoder
    {
        /// <summary>
        /// Percent-encodes a path segment or query value; with <paramref name="keepCommas"/> the
        /// commas that separate channel groups stay as they are.
        /// </summary>
        public static string EncodeUricomponent(string value, bool keepCommas = false)
        {
            var encoded = Uri.EscapeDataString(value ?? "");
            return keepCommas ? encoded.Replace("%2C", ",") : encoded;
        }
    }
}
