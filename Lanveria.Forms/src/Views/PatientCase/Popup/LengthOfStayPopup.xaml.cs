/*
 * Shows a popup for editing the start and end dates of a patient case funder, bound to a view
 * model built from that funder. On Done, a valid entry copies both dates onto the funder object
 * that was passed in and closes the popup; Close only dismisses it.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.PatientCase.Popup;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LengthOfStayPopup : PopupPage
    {
        #region Fields
        private LengthOfStayPopupViewModel _viewModel;
        /// <summary>
        /// Kept so Done writes the accepted dates back to the caller's own funder instance.
        /// </summary>
        private PatientCaseFunderModel _patientCaseFunder;
        #endregion

        #region Constructor
        public LengthOfStayPopup(PatientCaseFunderModel patientCaseFunder)
        {
            InitializeComponent();

            _viewModel = new LengthOfStayPopupViewModel(patientCaseFunder);
            _patientCaseFunder = patientCaseFunder;

            BindingContext = _viewModel;
        }
        #endregion

    #region Button Clicks
    private void DoneButton_Clicked(object sender, EventArgs e)
    {
        // When invalid, nothing is copied and the popup stays open.
        if (_viewModel.IsValid)
        {
            _patientCaseFunder.StartDate = _viewModel.StartDate;
            _patientCaseFunder.EndDate = _viewModel.EndDate;

            NavigationService.ClosePopup();
        }
    }

    private void CloseButton_Clicked(object sender, EventArgs e)
    {
        // This page copies no dates on this path.
        NavigationService.ClosePopup();
    }
        #endregion
    }
}
