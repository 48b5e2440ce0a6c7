// Stand-in for Plugin.Media's StoreCameraMediaOptions: how the camera stores a photo.
namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public bool AllowCropping { get; set; }

        public bool SaveMetaData { get; set; } = true;

        public bool RotateImage { get; set; } = true;
    }
}
