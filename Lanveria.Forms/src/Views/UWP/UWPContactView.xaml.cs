/*
 * Shows a shared contact as a Xamarin.Forms page by loading its compiled XAML layout and binding
 * it to a view model built from the contact content.
 */
using Lanveria.Forms.ViewModels.UWP;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.UWP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UWPContactView : ContentPage
    {
        public UWPContactView(ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent channelContactSharingMessageContentContent)
        {
            InitializeComponent();

            // Each page gets its own view model from the content passed in, so its bindings show
            // only that contact.
            BindingContext = new UWPContactViewModel(channelContactSharingMessageContentContent);
        }
    }
}
