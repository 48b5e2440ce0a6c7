using Android.Graphics;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using System.Drawing;
using System.IO;

namespace Lanveria.Forms.Droid.Services
{
    internal class ImageResizeFunctions
    {
        public static Func<int, int, Size> GetFunctionResizeMaintainAspectRatio(int maxWidth, int maxHeight, bool ignoreIfImageIsAlreadySmaller = true)
        {
            Func<int, int, Size> resizeFunction = (width, height) =>
            {
                if (width < maxWidth && height < maxHeight && ignoreIfImageIsAlreadySmaller)
                {
                    return new Size(width, height);
                }
                else if ((long)width * maxHeight >= (long)height * maxWidth)
                {
                    return new Size(maxWidth,
                        (int)(((decimal)height / width) * maxWidth));
                }
                else
                {
                    return new Size((int)(((decimal)width / height) * maxHeight),
                        maxHeight);
                }
            };
            return resizeFunction;
        }

        /// <summary>
        ///     This function will resize an image using the sizing function and compress it with the given quality
        /// </summary>
        /// <param name="inputBytes">Image data as byte array</param>
        /// <param name="quality">The JPEG quality of the compressed image (between 0-100)</param>
        /// <param name="sizingFunction">Function to calculate size</param>
        /// <param name="adjustOrientation">Swap width and height before calculating the size</param>
        public static byte[] CompressImage(byte[] inputBytes, int quality, Func<int, int, Size> sizingFunction, bool adjustOrientation)
        {
            byte[] finalImageData;
            
            try
            {
                BitmapFactory.Options options = new BitmapFactory.Options();
                options.InJustDecodeBounds = false;
                options.InPurgeable = true;

                using (Bitmap bmp = BitmapFactory.DecodeByteArray(inputBytes, 0, inputBytes.Length))
                {
                    var width = int.Parse(bmp.GetBitmapInfo().Width.ToString());
                    var height = int.Parse(bmp.GetBitmapInfo().Height.ToString());

                    if (adjustOrientation)
                    {
                        height = width;
                        width = int.Parse(bmp.GetBitmapInfo().Height.ToString());
                    }

                    var newSize = sizingFunction(width, height);

                    // Resize now
                    using (Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(bmp, newSize.Width, newSize.Height, true))
                    {
                        // Compress using above quality
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // Output
                            resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, ms);
                            finalImageData = ms.ToArray();
                        }

                        resizedBitmap.Recycle();
                    }
                }
                    
                return finalImageData;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        ///     This function will calculate the sample size from the original size vs the required size. This information
        ///     is found on the developer guide website for android at http://developer.android.com/training/displaying-bitmaps/load-bitmap.html
        /// </summary>
        /// <param name="originalWidth">Image width</param>
        /// <param name="originalHeight">Image height</param>
        /// <param name="reqWidth">Required Width</param>
        /// <param name="reqHeight">Required Height</param>
        public static int CalculateInSampleSize(int originalWidth, int originalHeight, int reqWidth, int reqHeight)
        {
            try
            {
                double inSampleSize = 1;
                if (originalHeight > reqHeight || originalWidth > reqWidth)
                {
                    var halfHeight = originalHeight / 2;
                    var halfWidth = originalWidth / 2;

                    while (halfHeight / inSampleSize > reqHeight && halfWidth / inSampleSize > reqWidth)
                    {
                        inSampleSize = inSampleSize * 2;
                    }
                }

                return (int)inSampleSize;
            }
            catch(Exception e)
            {
                LogManager.Error(e.Message, e);
                return 0;
            }
        }

        /// <summary>
        ///     This function will read a file from location path into a resized image. The function will calculate the 
        ///     height from the function and create an optimized image using less memeory than usual
        /// </summary>
        /// <param name="sourceFile">Full filepath to image</param>
        /// <param name="sizingFunction">Function to calculate size</param>
        public byte[] ReadInResizedImage(string sourceFile, Func<int, int, Size> sizingFunction)
        {
            try
            {
                byte[] imgData = null;

                // First decode with inJustDecodeBounds=true to check dimensions
                if (File.Exists(sourceFile))
                {
                    BitmapFactory.Options options = new BitmapFactory.Options
                    {
                        InJustDecodeBounds = true,
                        InPurgeable = true
                    };
                    int originalWidth, originalHeight;
                    using (var temp = BitmapFactory.DecodeFile(sourceFile, options))
                    {
                        originalHeight = options.OutHeight;
                        originalWidth = options.OutWidth;
                    }

                    var newSize = sizingFunction(originalWidth, originalHeight);

                    // Calculate inSampleSize
                    options = new BitmapFactory.Options
                    {
                        InJustDecodeBounds = false,
                        InPurgeable = true,
                        InSampleSize = CalculateInSampleSize(originalWidth, originalHeight, newSize.Width, newSize.Height)
                    };
                    using (Bitmap sourceBitmap = BitmapFactory.DecodeFile(sourceFile, options))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            sourceBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                            imgData = ms.ToArray();
                        }
                        sourceBitmap.Recycle();
                    }
                }
                return imgData;
            } catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
    }
}
