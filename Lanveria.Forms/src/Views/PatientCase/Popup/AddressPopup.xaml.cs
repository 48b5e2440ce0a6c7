/*
 * Shows an address in a popup page. The constructor wraps the given address in a view model that
 * becomes the page's binding context. The done button hands off to that view model, and the close
 * button only dismisses the popup.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;

using Lanveria.Forms.ViewModels.PatientCase.Popup;
using Lanveria.Forms.Models.Shared;

using Lanveria.Forms.Services;

namespace Lanveria.Forms.Views.PatientCase.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressPopup : PopupPage
    {
        /// <summary>
        /// Created once in the constructor and shared by both button handlers.
        /// </summary>
        AddressPopupViewModel _viewModel;

        public AddressPopup(AddressModel address)
        {
            InitializeComponent();

            _viewModel = new AddressPopupViewModel(address);
            BindingContext = _viewModel;
        }

        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            _viewModel.Done();
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            // Unlike the done handler, this never calls the view model.
            NavigationService.ClosePopup();
        }
    }
}
