/*
 * Decodes image bytes at reduced resolution, rotates them and re-encodes them as JPEG, lowering
 * quality until the result fits a byte budget. The first decode reads only the dimensions, and the
 * caller's sizing function turns them into a target size. CalculateInSampleSize then picks a
 * power-of-two downsampling factor, and the second decode plus rotation produce the bitmap that is
 * compressed. Thumbnail and ProfileImage instead hand off to ImageResizeFunctions with fixed
 * bounds.
 */
using System;
using System.Drawing;
using System.IO;
using Android.Graphics;
using Lanveria.Forms.Droid.Services;
using Lanveria.Mobile.Mothership.Infrastructure;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    public class AndroidImageCompression
    {
        /// <summary>
        /// Doubles the factor while both halved dimensions divided by it still exceed the request,
        /// so the result is a power of two and is 1 when the image already fits. For 4000x3000 to
        /// 1000x750, the halves are 2000x1500 and factor 1 passes; factor 2 gives 1000x750, which
        /// is not larger, so 2 is returned.
        /// </summary>
        public static int CalculateInSampleSize(int originalWidth, int originalHeight, int reqWidth, int reqHeight)
        {
            double factor = 1;
            if (originalHeight > reqHeight || originalWidth > reqWidth)
            {
                int halfHeight = originalHeight / 2;
                int halfWidth = originalWidth / 2;

                // Calculate the largest inSampleSize value that is a power of 2 andkeeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / factor) > reqHeight && (halfWidth / factor) > reqWidth)
                {
                    factor *= 2;
                }
            }

            return (int)factor;
        }

        /// <summary>
        /// Returns null when the file does not exist; otherwise reads all bytes and uses the
        /// byte-array overload.
        /// </summary>
        public static byte[] LoadAndCompressMainImage(string imageFile, Func<int, int, Size> sizingFunction, int rotation, int? desiredFileSizeInKb = null)
        {
            if (File.Exists(imageFile))
            {
                return LoadAndCompressMainImage(File.ReadAllBytes(imageFile), sizingFunction, rotation, desiredFileSizeInKb);
            }

            return null;
        }

        public static byte[] LoadAndCompressMainImage(byte[] inputFile, Func<int, int, Size> sizingFunction,  int rotation, int? desiredFileSizeInKb = null)
        {
            byte[] result = null;

            Matrix matrix = new Matrix();
            matrix.PostRotate(rotation);

            // With InJustDecodeBounds set, the decoder only fills OutWidth and OutHeight without
            // allocating pixels, so the using block just reads those values.
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true,
                InPurgeable = true
            };

            int outHeight;
            int outWidth;

            using (Android.Graphics.Bitmap preCalcbitmap = BitmapFactory.DecodeByteArray(inputFile, 0, inputFile.Length, options))
            {
                outHeight = options.OutHeight;
                outWidth = options.OutWidth;
            }

            var size = sizingFunction(outWidth, outHeight);

            // second try at decoding with new options
            options = new BitmapFactory.Options
            {
                InJustDecodeBounds = false,
                InPurgeable = true,
                InSampleSize = CalculateInSampleSize(outWidth, outHeight, size.Width, size.Height)
            };

            int quality = 100;

            // A null budget gives 81920 bytes; a budget of 200 KB gives 204800 bytes.
            long desiredSize = desiredFileSizeInKb * 1024 ?? 81920;
            long sizeOfImage;
            // The rotation matrix is applied while copying the sampled bitmap, so width and height
            // swap for 90 or 270 degrees.
            using (Android.Graphics.Bitmap bitmap = BitmapFactory.DecodeByteArray(inputFile, 0, inputFile.Length, options))
            using (Android.Graphics.Bitmap rotatedBitmap = Android.Graphics.Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true))
            {
                sizeOfImage = rotatedBitmap.ByteCount;
                // Quality runs 100, 90, ..., 0, for at most eleven passes. The loop stops at the
                // first encoding within the budget; otherwise the quality-0 result is returned
                // even if it is still too large.
                do
                {
                    using (var stream = new MemoryStream())
                    {
                        rotatedBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, quality, stream);
                        result = stream.ToArray();
                        sizeOfImage = (int)result.Length;
                    }

                    // Try the next lower quality for next pass
                    quality -= 10;

                }
                while (sizeOfImage > desiredSize && quality >= 0);
                // Frees the native pixel memory before the using block disposes the bitmap.
                rotatedBitmap.Recycle();
            }

            return result;
        }

        /// <summary>
        /// Delegates to ImageResizeFunctions with a resize function bounded to 200 by 200;
        /// ProfileImage does the same with 300 by 300.
        /// </summary>
        public byte[] Thumbnail(byte[] image, bool adjustOrientation)
        {
            return ImageResizeFunctions.CompressImage(image, 100, ImageResizeFunctions.GetFunctionResizeMaintainAspectRatio(200, 200, true), adjustOrientation);
        }

        public byte[] ProfileImage(byte[] image, bool adjustOrientation)
        {
            return ImageResizeFunctions.CompressImage(image, 100, ImageResizeFunctions.GetFunctionResizeMaintainAspectRatio(300, 300, true), adjustOrientation);
        }
    }
}
