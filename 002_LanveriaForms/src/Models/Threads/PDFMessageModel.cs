using Lanveria.Forms.Helpers;

namespace Lanveria.Forms.Models
{
    public class PDFMessageModel : MessageModel
    {
        public PDFMessageModel(MessageModel messageModel) : base(messageModel)
        {
        }

        public ChannelMediaMessageHelper ChannelMediaMessageHelper { get; set; }

        public string MediaName { get; set; }
    }
}
