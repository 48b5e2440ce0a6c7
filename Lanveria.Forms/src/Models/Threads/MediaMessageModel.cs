using System.IO;
using Lanveria.Forms.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.Models
{
    /// <summary>
    /// An image message. Its thumbnail bytes arrive after the row is shown, so setting ImageArray
    /// tells the row to redraw the picture.
    /// </summary>
    public class MediaMessageModel : MessageModel
    {
        public MediaMessageModel(MessageModel messageModel) : base(messageModel)
        {
        }

        public ChannelMediaMessageHelper ChannelMediaMessageHelper { get; set; }

        public string MediaName { get; set; }

        public string ImageUrl { get; set; }

        private byte[] _imageArray;
        public byte[] ImageArray
        {
            get => _imageArray;
            set
            {
                _imageArray = value;
                OnPropertyChanged(nameof(ImageArray));
                OnPropertyChanged(nameof(MediaImageSource));
            }
        }

        public ImageSource MediaImageSource => ImageArray == null ? null : ImageSource.FromStream(() => new MemoryStream(ImageArray));
    }
}
