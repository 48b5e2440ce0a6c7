/*
 * Converts between DateTime values and unix timestamps counted in seconds from midnight UTC on 1
 * January 1970.
 */
using System;

namespace Lanveria.Mobile.Mothership.Helpers
{
    public static class DateTimeHelper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds since the unix epoch.
        /// </summary>
        public static double DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // ToUniversalTime treats an Unspecified kind as local time, so a value of unknown kind
            // is shifted by the device's offset.
            return (dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static long DateTimeToUnixTimestampLong(DateTime dateTime)
        {
            // The cast truncates toward zero. For example, 1.9 seconds becomes 1, and -0.5 becomes
            // 0.
            return (long)DateTimeToUnixTimestamp(dateTime);
        }

        /// <summary>
        /// Local time from seconds since the unix epoch.
        /// </summary>
        public static DateTime UnixTimestampToDateTime(double unixTimestamp)
        {
            // The result has Local kind, so converting to a timestamp and back gives local rather
            // than UTC time.
            return Epoch.AddSeconds(unixTimestamp).ToLocalTime();
        }

        public static DateTime UnixTimestampToDateTimeLong(long unixTimestamp)
        {
            return UnixTimestampToDateTime(unixTimestamp);
        }
    }
}
