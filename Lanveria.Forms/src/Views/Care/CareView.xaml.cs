/*
 * Shows a filterable list of care cases, with a view model taken from the application container as
 * the binding context. The constructor hides the navigation chrome in a way that depends on the
 * platform, binds the view model and highlights the "Cases" tab. Each time the page appears, it
 * re-raises the view model's property notifications and loads threads only while CasesLoaded is
 * false. The tab handlers highlight the tapped button by its text, set TabFilter and then reload,
 * so the load sees the new filter.
 */
using Ninject;
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.Care;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Care
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CareView : ContentPage
    {
        private CareViewModel _careViewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<CareViewModel>();
        // Application level Ioc Container will Map ViewModel, allowing navigation by Dependency Injection

        public CareView()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.UWP)
            {
                //If UWP, enable the template-based navbar
                NavigationPage.SetHasNavigationBar(this, false);
                NavigationPage.SetHasBackButton(this, false);

                UWPNav.SetButtonColors("Cases");
            }
            else
            {
                Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
                Shell.SetNavBarIsVisible(this, false);
            }
            BindingContext = _careViewModel;

            SetButtonStyle("Cases");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.UWP)
            {
                InvalidateMeasure();
            }

            //On iOS, the height of elements fades in on change/refresh
            //Toggle H&V units, so that they're off-screen while they're changing, and fade in, when H&V inits are done.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The two flips leave HasUnevenRows at its original value.
                caseListView.HasUnevenRows = !caseListView.HasUnevenRows;
                caseListView.HasUnevenRows = !caseListView.HasUnevenRows;

            }

            _careViewModel.OnPropertyChangedAll();

            // Once cases are loaded, coming back to the page skips the load, but the filter taps
            // still reload.
            if (!_careViewModel.CasesLoaded)
            {
                await _careViewModel.LoadCareThreads();
            }
        }

        private async void AllButton_Clicked(object sender, EventArgs e)
        {
            // The button's displayed text picks the highlight, so it must read exactly "Cases" or
            // "Priority" for SetButtonStyle to match.
            SetButtonStyle((sender as Button).Text);

            // The filter is set before loading so that LoadCareThreads picks up the All category.
            _careViewModel.TabFilter = MessageCategory.All;
            await _careViewModel.LoadCareThreads();
        }

        private async void FlaggedButton_Clicked(object sender, EventArgs e)
        {
            SetButtonStyle((sender as Button).Text);
            _careViewModel.TabFilter = MessageCategory.FlaggedCare;
            await _careViewModel.LoadCareThreads();
        }

        private async void NormalButton_Clicked(object sender, EventArgs e)
        {
            // If this button's text is neither "Cases" nor "Priority", the reset leaves both tabs
            // grey and neither is highlighted.
            SetButtonStyle((sender as Button).Text);
            _careViewModel.TabFilter = MessageCategory.NormalCare;
            await _careViewModel.LoadCareThreads();
        }

        private void SetButtonStyle(string filter)
        {
            // Both tabs are cleared first, so at most one is highlighted.
            ResetButtonText();
            if (filter == "Cases")
            {
                allbutton.TextColor = Color.Orange;
                allboxview.BackgroundColor = Color.Orange;
            }
            else if (filter == "Priority")
            {
                flaggedbutton.TextColor = Color.Orange;
                flaggedboxview.BackgroundColor = Color.Orange;
            }
        }

        private void ResetButtonText()
        {
            allbutton.TextColor = Color.LightGray;
            allboxview.BackgroundColor = Color.Transparent;
            flaggedbutton.TextColor = Color.LightGray;
            flaggedboxview.BackgroundColor = Color.Transparent;
        }
    }
}
