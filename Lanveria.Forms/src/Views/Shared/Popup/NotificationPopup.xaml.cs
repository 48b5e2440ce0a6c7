/*
 * Shows a popup whose title, message and button label come from the caller. Pressing the button
 * closes the popup and then reports true through the caller's callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Lanveria.Forms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Lanveria.XamarinForms.Controls.Renderers;
using Lanveria.Forms.ViewModels.Shared.Popup;
using Lanveria.Forms.Services;

namespace Lanveria.Forms.Views.Shared.Popup
{
    [SuppressMessage("Xaml",
                     "XFS0024:Xaml page must have XamlCompilation attribute",
                     Justification = "base control")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPopup : PopupPage
    {
        private NotificationPopupViewModel _viewModel;
        private readonly Action<bool> setResultAction;
        /// <summary>
        /// The callback may be null. The popup still closes, but nothing is reported back.
        /// </summary>
        public NotificationPopup(Action<bool> setResultAction, string Title, string Message, string button)
        {
            InitializeComponent();
            _viewModel = new NotificationPopupViewModel();
            BindingContext = _viewModel;
            this.setResultAction = setResultAction;

            title.Text = Title;
            body.Text = Message;
            doneButton.Text = button;
        }

        async void Done()
        {
            // The close is awaited first, so the callback runs only after the popup has been
            // dismissed.
            await NavigationService.ClosePopup();
            setResultAction?.Invoke(true);
        }

        void DoneButton_Clicked(object sender, System.EventArgs e)
        {
           // Done is not awaited, so this handler returns before the popup has closed.
           Done();
        }
    }
}
