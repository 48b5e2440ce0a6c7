namespace Lanveria.Forms.Models
{
    public class PDFMessageModel : MessageModel
    {
    }
}
