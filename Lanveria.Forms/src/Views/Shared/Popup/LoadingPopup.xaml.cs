/*
 * Builds the loading popup from its compiled XAML; the message-loading variant gets a transparent
 * background with white text and spinner.
 */
#region

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace Lanveria.Forms.Views.Shared.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopup
    {
        public LoadingPopup(bool loadingMessages)
        {
            // This must run first, because it assigns the named elements styled below.
            InitializeComponent();

            if (loadingMessages)
            {
                contentView.BackgroundColor = Color.Transparent;
                displayLabel.Text           = "loading messages";
                displayLabel.TextColor      = Color.White;
                activityIndicator.Color     = Color.White;
            }
        }
    }
}
