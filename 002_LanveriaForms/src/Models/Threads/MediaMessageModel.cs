namespace Lanveria.Forms.Models
{
    public class MediaMessageModel : MessageModel
    {
    }
}
