using System;
using System.IO;
using Android.Graphics;
using Lanveria.Forms.Helpers.ImageCropper;

namespace Lanveria.Forms.Droid.Services
{
    /// <summary>
    /// Crops the picked photo to the centred square a profile image shows and hands the cropped
    /// file to the cropper's Success.
    /// </summary>
    public class ImageCropperWrapper : IImageCropperWrapper
    {
        public void ShowFromFile(ImageCropper imageCropper, string imageFile)
        {
            var bitmap = BitmapFactory.DecodeFile(imageFile);
            var side = Math.Min(bitmap.Width, bitmap.Height);
            var cropped = Bitmap.CreateBitmap(bitmap, (bitmap.Width - side) / 2, (bitmap.Height - side) / 2, side, side, null, true);
            var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), $"crop{DateTime.Now.Ticks}.jpg");
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                cropped.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            }
            imageCropper.Success?.Invoke(path);
        }
    }
}
