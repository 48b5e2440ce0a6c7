using Xamarin.Forms;

namespace Lanveria.Forms.Models
{
    /// <summary>
    /// The message being quoted while the user writes a reply. It shows the quoted message's text
    /// and, for an image, its picture.
    /// </summary>
    public class ReplyMessageModel : BaseModel
    {
        private MessageModel _messageModel;
        public MessageModel MessageModel
        {
            get => _messageModel;
            set
            {
                _messageModel = value;
                Id = value?.Id;
                OnPropertyChanged(nameof(MessageModel));
                OnPropertyChanged(nameof(MessageText));
                OnPropertyChanged(nameof(MediaImageSource));
            }
        }

        public string MessageText => MessageModel?.MessageText;

        public ImageSource MediaImageSource => (MessageModel as MediaMessageModel)?.MediaImageSource;
    }
}
