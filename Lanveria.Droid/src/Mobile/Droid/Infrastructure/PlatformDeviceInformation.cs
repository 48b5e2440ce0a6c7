/*
 * A plain holder with no logic: each figure is whatever the code that creates it assigns. Sizes
 * are longs so that values above 2 GB fit.
 */
namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>Memory and storage figures of the phone, in bytes.</summary>
    public class PlatformDeviceInformation
    {
        public long AvailableMainMemory { get; set; }
        public long TotalMainMemory { get; set; }
        public bool IsLowMainMemory { get; set; }
        public long TotalInternalStorage { get; set; }
        public long AvailableInternalStorage { get; set; }
        public long FreeInternalStorage { get; set; }
        public bool HasRemovableExternalStorage { get; set; }
        public bool CanWriteRemovableExternalStorage { get; set; }
        public long TotalRemovableExternalStorage { get; set; }
        public long FreeRemovableExternalStorage { get; set; }
        public long AvailableRemovableExternalStorage { get; set; }
    }
}
