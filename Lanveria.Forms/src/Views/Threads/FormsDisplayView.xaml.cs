/*
 * Shows a thread's pages in a web view, with a loading label that navigation events toggle, tel:
 * links blocked on Android, and back and next buttons that step through the view's history.
 */
using System;

using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.Threads;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FormsDisplayView : ContentPage
	{
		public FormsDisplayView(ThreadModel thread, string openUrl)
		{
			InitializeComponent();
            BindingContext = new FormsDisplayViewModel(thread, openUrl);
		}

		async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
		{
			loadingLabel.IsVisible = true;

			// On Android, tel: links are cancelled, and the label is hidden at once rather than
			// waiting for a load that was cancelled.
			if (Device.RuntimePlatform == "Android" && e.Url.StartsWith("tel:"))
			{
				e.Cancel = true;
				loadingLabel.IsVisible = false;
			}
        }

		private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
		{
			loadingLabel.IsVisible = false;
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
