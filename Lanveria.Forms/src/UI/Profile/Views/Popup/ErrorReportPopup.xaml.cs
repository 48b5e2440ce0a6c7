using System;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.UI.Profile.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorReportPopup : PopupPage
    {
        /// <summary>
        /// Lets pass this action per init, to return the result of the report popup
        /// </summary>
        private readonly Action<string> setResultAction;
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:Lanveria.Forms.UI.Profile.Views.Popup.ErrorReportPopup"/> class.
        /// </summary>
        /// <param name="setResultAction">Set result action.</param>
        public ErrorReportPopup(Action<string> setResultAction)
        {
            InitializeComponent();

            this.setResultAction = setResultAction;
        }
        /// <summary>
        /// Handles the Send button clicked event and sends an approve behavior
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void SendButton_Clicked(object sender, System.EventArgs e)
        {
            // Close the popup
            Services.NavigationService.ClosePopup();
            // Message was passed
            setResultAction?.Invoke(messageEditor.Text);
        }
        /// <summary>
        /// Handles the cancel button clicked event and sends a cancel behavior.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void CloseButton_Clicked(object sender, System.EventArgs e)
        {
            // Close the popup
            Services.NavigationService.ClosePopup();
            // Cancel the process
            setResultAction?.Invoke("usercancel");
        }
    }
}
