/*
 * Splits a URI's query string into a dictionary of unescaped names and values.
 */
using System;
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Helpers
{
    public static class UriHelper
    {
        public static Dictionary<string, string> DecodeQueryParameters(Uri uri)
        {
            var parameters = new Dictionary<string, string>();

            foreach (var pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                // For a repeated name, the last value wins. "a=b=c" maps a to "b=c", and a name
                // without "=" maps to an empty string. "+" becomes a space only in values and only
                // before unescaping, so "%2B" still yields "+".
                parameters[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace("+", " ")) : string.Empty;
            }

            return parameters;
        }
    }
}
