// Stand-in for Xamarin.Essentials' DevicePlatform: the name of a phone's operating system.
using System;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _devicePlatform;

        private DevicePlatform(string devicePlatform)
        {
            _devicePlatform = devicePlatform;
        }

        /// <summary>
        /// Only Android and iOS exist here. The library also defines UWP, macOS, tvOS, watchOS,
        /// Tizen and Unknown.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => string.Equals(_devicePlatform, other._devicePlatform);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _devicePlatform == null ? 0 : _devicePlatform.GetHashCode();

        public override string ToString() => _devicePlatform ?? string.Empty;
    }
}
