/*
 * Backs a popup whose XAML binds to a FullNamePopupViewModel built from either a next-of-kin model
 * or a NameModel. Done hands work to that view model, while Close only dismisses the popup through
 * NavigationService.
 */
using System;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.PatientCase.Popup;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullNamePopup
    {
        private FullNamePopupViewModel _viewModel;
        public FullNamePopup(PatientCaseNextOfKinModel patientCaseNextOfKinModel, bool hasTitle)
        {
            // The XAML elements exist before BindingContext is assigned, so their bindings receive
            // the view model.
            InitializeComponent();
            _viewModel = new FullNamePopupViewModel(patientCaseNextOfKinModel, hasTitle);
            BindingContext = _viewModel;
        }
        
        /// <summary>
        /// Unlike the next-of-kin constructor, hasTitle defaults to true here.
        /// </summary>
        public FullNamePopup(NameModel model, bool hasTitle = true)
        {
            InitializeComponent();
            _viewModel = new FullNamePopupViewModel(model, hasTitle);
            BindingContext = _viewModel;
        }


        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            _viewModel.Done();
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            // Closes without calling Done.
            NavigationService.ClosePopup();
        }
    }
}
