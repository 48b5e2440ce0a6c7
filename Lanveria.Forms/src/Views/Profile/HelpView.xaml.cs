/*
 * Hosts a help web page whose view model is built from the help type and the login flag.
 * Navigation events show a loading label, and they show the back button only away from the view
 * model's base URL. They show the forward button only when the web view's history allows it. On
 * Android, tel: links are cancelled and handed to the system launcher.
 */
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.ViewModels.Profile;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpView : ContentPage
    {
        public HelpView(HelpWebViewType helpWebViewType, bool fromLogin = false)
        {
            InitializeComponent();
            BindingContext = new HelpViewModel(helpWebViewType, fromLogin);
        }

        private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Shown at every navigation start and hidden again in WebView_Navigated.
            loadingLabel.IsVisible = true;
            if (Device.RuntimePlatform == "Android")
            {
                if (e.Url.StartsWith("tel:"))
                {
                    // Cancelling stops the web view loading the tel: URL, so the label is hidden
                    // here instead.
                    e.Cancel = true;
                    loadingLabel.IsVisible = false;
                    await Launcher.OpenAsync(new Uri(e.Url));
                }
            }
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            loadingLabel.IsVisible = false;
            // Exact string comparison, so a URL that differs only by a trailing slash still shows
            // the back button.
            if (e.Url == ((HelpViewModel)BindingContext).baseUrl)
            {
                BackButton.IsVisible = false;
            }
            else
            {
                BackButton.IsVisible = true;
            }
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
