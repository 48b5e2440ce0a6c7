/*
 * Shows a fixed start page in an embedded web view, with a new view model as binding context, and
 * drives its own back and forward buttons from the web view's navigation events. Navigating sends
 * phone links to the system on Android, and Navigated hides the loading label and resets button
 * visibility.
 */
using System;
using Lanveria.Forms.UI.Profile.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.UI.Profile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class AboutView
    {
        public AboutView()
        {
            InitializeComponent();
            BindingContext = new AboutViewModel();

            webview.Source = "https://www.quickstart.example/mobile/landing/quick-start-guide";
        }

        async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // On Android only, a tel: link is cancelled inside the web view and opened by the
            // system launcher; other platforms navigate normally.
            if (Device.RuntimePlatform == Device.Android && e.Url.StartsWith("tel:")){
                e.Cancel = true;
                loadingLabel.IsVisible = false;
                await Launcher.OpenAsync(new Uri(e.Url));
            }
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
             loadingLabel.IsVisible = false;

            // Exact string match: only the start page hides the back button, so any variant of
            // that address shows it.
            if (e.Url == "https://www.quickstart.example/mobile/landing/quick-start-guide")
            {
                BackButton.IsVisible = false;
            }
            else
            {
                BackButton.IsVisible = true;
            }

            // Forward is shown only while the web view's history has a page ahead.
            NextButton.IsVisible = webview.CanGoForward;
            
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            webview.GoBack();
        }

        private void NextButton_Clicked(object sender, EventArgs e)
        {
            webview.GoForward();
        }
    }
}
