namespace Lanveria.Forms.Models
{
    public class LoadMessagesModel : MessageModel
    {
    }
}
