/*
 * Page that shows images either from a list of image models with a chosen image id, or from media
 * messages in a channel with a current message id. Each constructor passes its arguments to the
 * matching ImageDisplayViewModel constructor and uses the result as binding context.
 */
using System.Collections.Generic;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.ViewModels.Shared.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageDisplayView : ContentPage
    {
        public ImageDisplayView(List<ImageModel> images, string imageId, string subTitle = "", bool fromGallery = false)
        {
            InitializeComponent();
            BindingContext = new ImageDisplayViewModel(images, imageId, subTitle, fromGallery);
        }

        public ImageDisplayView(IEnumerable<MediaMessageModel> messages, string currentMessageId, string channelId, string subTitle = "")
        {
            InitializeComponent();
            BindingContext = new ImageDisplayViewModel(messages, currentMessageId, channelId, subTitle);
        }
    }
}
