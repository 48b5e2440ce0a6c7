/*
 * A media message whose only difference from MediaMessageModel is its type, which code can test to
 * single out a PDF.
 */
namespace Lanveria.Forms.Models
{
    public class PDFMessageModel : MediaMessageModel
    {
        public PDFMessageModel(MessageModel messageModel) : base(messageModel)
        {
        }
    }
}
