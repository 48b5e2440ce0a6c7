// Stand-in for Plugin.Media's MultiPickerOptions: the titles and limit of the many-photo picker.
namespace Plugin.Media.Abstractions
{
    public class MultiPickerOptions
    {
        public int MaximumImagesCount { get; set; } = 10;

        public string AlbumSelectTitle { get; set; }

        public string BackButtonTitle { get; set; }

        public MultiPickerBarStyle BarStyle { get; set; }

        public string DoneButtonTitle { get; set; }

        public string LoadingTitle { get; set; }

        public string PhotoSelectTitle { get; set; }
    }
}
