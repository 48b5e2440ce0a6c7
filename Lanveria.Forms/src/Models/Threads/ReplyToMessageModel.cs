using Xamarin.Forms;

namespace Lanveria.Forms.Models
{
    /// <summary>
    /// A message that answers an earlier one. ReplyToModel is the answered message once found in
    /// the chat; the quote box shows only while it is known. A quoted image shows its picture and,
    /// in place of text, its name or caption behind an image icon.
    /// </summary>
    public class ReplyToMessageModel : MessageModel
    {
        public ReplyToMessageModel(MessageModel messageModel) : base(messageModel)
        {
        }

        public string ReplyToId { get; set; }

        private MessageModel _replyToModel;
        public MessageModel ReplyToModel
        {
            get => _replyToModel;
            set
            {
                _replyToModel = value;
                OnPropertyChanged(nameof(ReplyToModel));
                OnPropertyChanged(nameof(ReplyToVisible));
                OnPropertyChanged(nameof(HasMediaImage));
                OnPropertyChanged(nameof(ReplyToNotMessageText));
                OnPropertyChanged(nameof(ReplyToHasMessageText));
                OnPropertyChanged(nameof(ReplyToMessageText));
                OnPropertyChanged(nameof(ReplyToMediaImageSource));
            }
        }

        public bool ReplyToVisible => ReplyToModel != null;

        public bool HasMediaImage => ReplyToModel is MediaMessageModel;

        public bool ReplyToNotMessageText => !HasMediaImage && ReplyToModel?.FormattedMessageText != null;

        public bool ReplyToHasMessageText => !HasMediaImage && ReplyToModel != null && ReplyToModel.FormattedMessageText == null;

        public string ReplyToMessageTypeIcon => "\uF2E9";

        public string ReplyToMessageText => (ReplyToModel as MediaMessageModel)?.MediaName;

        public ImageSource ReplyToMediaImageSource => (ReplyToModel as MediaMessageModel)?.MediaImageSource;
    }
}
