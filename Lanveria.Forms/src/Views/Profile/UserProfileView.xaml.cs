/*
 * Code-behind for the profile page, bound to a view model resolved through Ioc. Tap handlers act
 * only while the view model reports it is editable: the mobile and email labels flip their
 * visibility flags, and the profile image starts photo capture. On UWP, photo capture shows a
 * notice popup and stops. On other platforms it checks camera permission first, then opens an
 * image cropper whose result is written back into the model.
 */
using Ninject;
using Rg.Plugins.Popup.Services;
using Lanveria.Forms.Helpers.ImageCropper;
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Forms.Views.Shared.Popup;
using Lanveria.Mobile.Mothership.Application;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfileView : ContentPage
    {
        UserProfileViewModel ViewModel;

        public UserProfileView()
        {
            InitializeComponent();
            // The page and its XAML bindings share this one instance, since it also becomes the
            // BindingContext.
            ViewModel = Ioc.Get<UserProfileViewModel>();
            BindingContext = ViewModel;
        }

        private void MobileLabel_Tapped(object sender, System.EventArgs e)
        {
            // Each accepted tap inverts the flag, so two taps restore the original value.
            if (ViewModel.IsEditable)
            {
                ViewModel.Model.MobileVisible = !ViewModel.Model.MobileVisible;
            }
        }

        private void EmailLabel_Tapped(object sender, System.EventArgs e)
        {
            if (ViewModel.IsEditable)
            {
                ViewModel.Model.EmailVisible = !ViewModel.Model.EmailVisible;
            }
        }

        private async void CheckPermissionsAndTakePhoto()
        {
            if (Device.RuntimePlatform == "UWP")
            {
                TaskCompletionSource<bool> completionSource = new TaskCompletionSource<bool>();
                NotificationPopup popup = new NotificationPopup((didConfirm) =>
                {
                    completionSource.TrySetResult(didConfirm);
                },"Profile Picture","Feature coming soon to Windows", "OK");

                // Returning here means UWP never reaches the permission check or the cropper.
                await PopupNavigation.Instance.PushAsync(popup);
                return;
            }
            else
            {
                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                // Only an Unknown status triggers a request; a request that ends in anything but
                // Granted returns silently, without the camera message.
                if (status == PermissionStatus.Unknown)
                {
                    status = await Permissions.RequestAsync<Permissions.Camera>();
                    if (status != PermissionStatus.Granted)
                    {
                        return;
                    }
                }

                switch (status)
                {
                    // A non-Granted status straight from the check, such as Denied, lands here and
                    // shows the camera message instead of prompting again.
                    default:
                        ViewModel.ShowCameraMessage();
                        break;
                    case PermissionStatus.Granted:

                        ImageCropper imageCropper = new ImageCropper
                        {
                            Success = (imageFile) =>
                            {
                                // The file path is stored immediately, while the ImageSource is
                                // set on the main thread because it feeds bound UI.
                                ViewModel.Model.NewProfileImageFileLocation = imageFile;
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    ViewModel.Model.NewProfileImage = ImageSource.FromFile(imageFile);
                                });
                            }
                        };

                        // The cropper's result reaches the model only through the Success callback
                        // above.
                        imageCropper.Show(this);
                        break;
                }
            }
        }

        private void ProfileImage_Tapped(object sender, EventArgs e)
        {
            if (ViewModel.IsEditable)
            {
                // Not awaited, so the tap handler returns before permission checks or cropping
                // finish.
                CheckPermissionsAndTakePhoto();
            }
        }
    }
}
