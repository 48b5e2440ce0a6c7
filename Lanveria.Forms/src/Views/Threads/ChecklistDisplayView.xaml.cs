/*
 * Shows a checklist page whose web view and loading label come from the XAML, with a view model
 * built from the thread, checklist item and token. Navigation events show the loading label and
 * later hide it and clear the view model's busy flag, and the buttons step through the web view's
 * history.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Forms.Models;
using Lanveria.Mobile.Mothership.Domain.Checklists;
using static Lanveria.Forms.ViewModels.Threads.ChecklistDisplayViewModel;

namespace Lanveria.Forms.Views.Threads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistDisplayView : ContentPage
    {
		ChecklistDisplayViewModel ChecklistDisplayViewModel;

        public ChecklistDisplayView(ThreadModel thread, ChecklistDataItem checklistDataItem, string checklistJWT)
        {
            InitializeComponent();
            // Kept in a field so WebView_Navigated can reset this view model's IsBusy.
            ChecklistDisplayViewModel = new ChecklistDisplayViewModel(thread, checklistDataItem, checklistJWT);
			BindingContext = ChecklistDisplayViewModel;
            // This clears the page's own IsBusy, not the view model's.
            IsBusy = false;
        }

        async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Shown at each navigation start and hidden again only in WebView_Navigated.
            loadingLabel.IsVisible = true;
        }

        void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ChecklistDisplayViewModel.IsBusy = false;
            loadingLabel.IsVisible = false;
		}

        void BackButton_Clicked(object sender, EventArgs e)
        {
            // Moves back in the web view's history, not the app's page stack.
            webview.GoBack();
        }

        void NextButton_Clicked(object sender, EventArgs e)
        {
            webview.GoForward();
        }
    }
}
