// Stand-in for Plugin.Media's MediaFile: a photo file the camera or gallery handed back.
namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
