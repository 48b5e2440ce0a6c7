/*
 * Shows a confirmation popup with caller-supplied title, message and button labels, and reports
 * the user's choice through a callback. Either button first awaits closing the popup, then invokes
 * the callback with true for accept or false for cancel.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPopup : PopupPage
    {
        private ConfirmationPopupViewModel _viewModel;
        private readonly Action<bool> setResultAction;

        public ConfirmationPopup(Action<bool> setResultAction,
            string Title, string Message, string accept, string cancel, bool requiredResponse = false)
        {
            InitializeComponent();

            _viewModel = new ConfirmationPopupViewModel();
            BindingContext = _viewModel;

            this.setResultAction = setResultAction;

            // Closing by background tap never invokes the callback, so requiring a response forces
            // the choice through one of the two buttons.
            this.CloseWhenBackgroundIsClicked = !requiredResponse;

            this.title.Text = Title;
            this.body.Text = Message;

            this.doneButton.Text = accept;
            this.closeButton.Text = cancel;
        }

        async void Done()
        {
            // The popup is closed before the result is delivered, so the callback runs after this
            // page has been dismissed.
            await NavigationService.ClosePopup();
            setResultAction?.Invoke(true);
        }

        async void Close()
        {
            await NavigationService.ClosePopup();
            setResultAction?.Invoke(false);
        }

        void DoneButton_Clicked(object sender, EventArgs e)
        {
            Done();
        }

        void CloseButton_Clicked(object sender, EventArgs e)
        {
            Close();
        }
    }
}
