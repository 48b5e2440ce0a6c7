namespace Lanveria.Forms.Models
{
    public class ReplyMessageModel : MessageModel
    {
    }
}
