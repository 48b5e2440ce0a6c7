/*
 * Declares a single operation that shows an ImageCropper for an image file path.
 */
namespace Lanveria.Forms.Helpers.ImageCropper
{
    public interface IImageCropperWrapper
    {
       void ShowFromFile(ImageCropper imageCropper, string imageFile);
    }
}
