using System;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Plugin.Media;
using Xamarin.Forms;

namespace Lanveria.Forms.Helpers.ImageCropper
{
    /// <summary>
    /// Lets the user pick a photo and crop it. The picked file goes to the platform's cropper
    /// (IImageCropperWrapper), which calls Success with the cropped file; without a platform
    /// cropper the picked file itself is handed to Success.
    /// </summary>
    public class ImageCropper
    {
        public Action<string> Success { get; set; }

        public async void Show(Page page)
        {
            try
            {
                var file = await CrossMedia.Current.PickPhotoAsync();
                if (file == null)
                {
                    return;
                }

                var wrapper = DependencyService.Get<IImageCropperWrapper>();
                if (wrapper == null)
                {
                    Success?.Invoke(file.Path);
                    return;
                }
                wrapper.ShowFromFile(this, file.Path);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
