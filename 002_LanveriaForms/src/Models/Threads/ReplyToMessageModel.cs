namespace Lanveria.Forms.Models
{
    public class ReplyToMessageModel : MessageModel
    {
    }
}
