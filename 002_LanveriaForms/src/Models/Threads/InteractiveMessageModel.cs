namespace Lanveria.Forms.Models
{
    public class InteractiveMessageModel : MessageModel
    {
    }
}
