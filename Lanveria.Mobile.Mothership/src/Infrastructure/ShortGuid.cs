using System;

namespace Lanveria.Mobile.Mothership.Infrastructure
{
    public static class ShortGuid
    {
        /// <summary>
        /// A new Guid as a 22 character, url and file name safe base64 string.
        /// </summary>
        public static string NewGuid()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray())
                .Replace("/", "_")
                .Replace("+", "-")
                .Substring(0, 22);
        }
    }
}
