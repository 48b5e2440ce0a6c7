namespace Lanveria.Forms.Models.Shared
{
    public class ImageModel
    {
        public MessageType MessageType { get; set; }
    }
}
