namespace Lanveria.Forms.Helpers.ImageCropper
{
    public class ImageCropper
    {
    }
}
