/*
 * Holds the title and address of an in-app help web page chosen by HelpWebViewType, and routes
 * Back through startup or regular navigation depending on whether the page was opened from login.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Services;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;
using Lanveria.Forms.Views.Profile;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Forms.UI.Profile.Views.Popup;

namespace Lanveria.Forms.ViewModels.Profile
{
	public class HelpViewModel : BaseViewModel
	{
		private string _title = "Help";
		private bool _fromLogin = false;

		public string Title
		{
			get => _title;
			set
			{
				_title = value;
				OnPropertyChanged(nameof(Title));
			}
		}

		private string _webUrl;
		public string WebUrl
		{
			get => _webUrl;
			set
			{
				_webUrl = value;
				OnPropertyChanged(nameof(WebUrl));
			}
		}

		/// <summary>
		/// Keeps the address chosen in the constructor, while WebUrl can be reassigned later and
		/// notifies bindings.
		/// </summary>
		public string baseUrl { get; private set; }

		public HelpViewModel(HelpWebViewType helpWebViewType, bool fromLogin)
		{
			_fromLogin = fromLogin;

            // Each address carries the app version as a query value; any type other than FAQ or
            // ContactUs falls back to the FAQ address and title.
            switch (helpWebViewType)
			{
				case HelpWebViewType.FAQ:
					WebUrl = "https://www.helpdesk.example/mobile/faq?v=" + VersionTracking.CurrentVersion;
					baseUrl = WebUrl;
					Title = "Lanveria FAQ";
                    break;
				case HelpWebViewType.ContactUs:
					WebUrl = "https://www.helpdesk.example/mobile/contact?v=" + VersionTracking.CurrentVersion;
					baseUrl = WebUrl;
					Title = "Lanveria Contact Us";
					break;
				default:
					WebUrl = "https://www.helpdesk.example/mobile/faq?v=" + VersionTracking.CurrentVersion;
					baseUrl = WebUrl;
					Title = "Lanveria FAQ";
					break;
			}
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();
		}

		public override async Task UninitializeAsync()
		{
			await base.UninitializeAsync();
		}

		private Task Done()
		{
			return Task.CompletedTask;
		}

		#region Commands
		/// <summary>
		/// When opened from login, going back uses StartupNavigationService; otherwise it uses
		/// GoBack.
		/// </summary>
		public ICommand BackCommand => new Command<string>((nothing) =>
			   {
				   if (_fromLogin)
				   {
					   StartupNavigationService.GoBackAsync();
				   }
				   else
				   {
					   GoBack();
				   }
			   });
		public ICommand DoneCommand => new AsyncCommand((_) => Done());

		#endregion
	}
}
