/*
 * Image byte operations: compression from a file path or bytes toward a target size in kilobytes,
 * plus thumbnails and profile images with optional orientation fixing.
 */
namespace Lanveria.Forms.Services
{
    public interface IImageUtilsService
    {
        byte[] CompressImage(string fileLocation, int width, int height, int desiredFileSizeInKb); 
        byte[] CompressImage(byte[] imagedata, int width, int height, int desiredFileSizeInKb);
        byte[] Thumbnail(byte[] image, bool adjustOrientation);
        byte[] ProfileImage(byte[] image, bool adjustOrientation);
    }
}
