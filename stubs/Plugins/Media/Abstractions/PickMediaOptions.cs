// Stand-in for Plugin.Media's PickMediaOptions: how a picked photo is handed back.
namespace Plugin.Media.Abstractions
{
    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; } = true;

        public bool RotateImage { get; set; } = true;
    }
}
