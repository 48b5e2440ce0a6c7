// Stand-in for Xamarin.Essentials' DeviceIdiom: the kind of device (phone, tablet...).
using System;

namespace Xamarin.Essentials
{
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string _deviceIdiom;

        private DeviceIdiom(string deviceIdiom)
        {
            _deviceIdiom = deviceIdiom;
        }

        /// <summary>
        /// Only Phone is defined here. The library also offers Tablet, Desktop, TV, Watch and
        /// Unknown, plus a Create method.
        /// </summary>
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public bool Equals(DeviceIdiom other) => string.Equals(_deviceIdiom, other._deviceIdiom);

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => _deviceIdiom == null ? 0 : _deviceIdiom.GetHashCode();

        public override string ToString() => _deviceIdiom ?? string.Empty;
    }
}
