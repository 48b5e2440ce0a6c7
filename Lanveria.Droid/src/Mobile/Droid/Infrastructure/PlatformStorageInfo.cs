namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>Sizes of one file system, in bytes.</summary>
    public class PlatformStorageInfo
    {
        public long TotalSpace { get; set; }
        public long AvailableSpace { get; set; }
        public long FreeSpace { get; set; }
    }
}
