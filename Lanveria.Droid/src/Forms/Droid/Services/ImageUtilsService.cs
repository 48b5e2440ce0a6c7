/*
 * Compresses images for Android, resizing them to fit inside a box while keeping their aspect
 * ratio, through ImageResizeFunctions and AndroidImageCompression. Only the file-path
 * CompressImage reads EXIF orientation; the byte-array overload always passes rotation 0.
 * Thumbnail and ProfileImage use JPEG quality 100 with fixed boxes.
 */
using Android.Media;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Droid.Infrastructure;

namespace Lanveria.Forms.Droid.Services
{
    public class ImageUtilsService : IImageUtilsService
    {
        public byte[] CompressImage(string fileLocation, int width, int height, int desiredFileSizeInKb)
        {
            var rotation = GetRotation(fileLocation);
            return AndroidImageCompression.LoadAndCompressMainImage(fileLocation, 
                ImageResizeFunctions.GetFunctionResizeMaintainAspectRatio(width, height), rotation, desiredFileSizeInKb);
        }

        public int GetRotation(string fileLocation)
        {
            try
            {
                using (ExifInterface orientation = new ExifInterface(fileLocation))
                {
                    // A missing orientation tag defaults to Normal, which maps to 0 degrees.
                    var exifOrientation = (Orientation)orientation.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);

                    switch (exifOrientation)
                    {
                        case Orientation.Rotate90:
                            return 90;
                        case Orientation.Rotate180:
                            return 180;
                        case Orientation.Rotate270:
                            return 270;
                        // Mirrored and transposed EXIF values also land here and get 0.
                        default:
                            return 0;
                    }
                }
            }
            catch (System.Exception)
            {
                // An unreadable file or unreadable EXIF data is treated as unrotated, so
                // compression does not fail.
                return 0;
            }
        }

        public byte[] CompressImage(byte[] imagedata, int width, int height, int desiredFileSizeInKb)
        {
            return AndroidImageCompression.LoadAndCompressMainImage(imagedata,
                ImageResizeFunctions.GetFunctionResizeMaintainAspectRatio(width, height), 0, desiredFileSizeInKb);
        }

        public byte[] Thumbnail(byte[] image, bool adjustOrientation)
        {
            // For example, a 1000x500 image becomes 130x65, while a 100x80 image keeps its size
            // because it is smaller than 130 in both directions.
            return ImageResizeFunctions.CompressImage(image, 100,
                ImageResizeFunctions.GetFunctionResizeMaintainAspectRatio(130, 130), adjustOrientation);
        }

        public byte[] ProfileImage(byte[] image, bool adjustOrientation)
        {
            return ImageResizeFunctions.CompressImage(image, 100,
                ImageResizeFunctions.GetFunctionResizeMaintainAspectRatio(300, 300), adjustOrientation);
        }
    }
}
