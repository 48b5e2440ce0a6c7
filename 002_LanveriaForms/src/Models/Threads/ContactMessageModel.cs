namespace Lanveria.Forms.Models
{
    public class ContactMessageModel : MessageModel
    {
    }
}
