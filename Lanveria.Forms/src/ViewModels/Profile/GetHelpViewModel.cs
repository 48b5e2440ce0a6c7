/*
 * Backs the help screen: the constructor builds a list of ProfileItemModel entries, each pairing a
 * label and icon with one of the command properties, and the view runs an entry by setting
 * SelectedProfileItem. Which entries appear depends on the platform, on whether the screen was
 * opened from login, and on ShowSendDB, which a hidden five-tap gesture turns on before the list
 * is rebuilt. Commands either navigate or open the mail composer. When opened from login they
 * navigate through StartupNavigationService; otherwise they use NavigationService or the popup
 * stack. Error reports take a description from a popup, then submit the log files through
 * DebugManager while IsBusy is shown.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Services;
using Lanveria.Forms.UI.Profile.Views;
using Lanveria.Forms.UI.Profile.Views.Popup;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Shared.Popup;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Profile
{
	public class GetHelpViewModel : BaseViewModel
	{
		/// <summary>
		/// Counts calls to DisplaySendDB and is never reset, so once it reaches five, every further
		/// tap rebuilds the list again.
		/// </summary>
		private int _taps = 0;
		private bool _showSendDB = false;
		/// <summary>
		/// Set in the constructor before PopulateProfileItems reads it; it picks the startup
		/// navigation path and hides the error-report entry.
		/// </summary>
		private bool _fromLogin = false;

		private IList<ProfileItemModel> _profileItemModels;
		public bool ShowSendDB
		{
			get => _showSendDB;

			set
			{
				_showSendDB = value;
				OnPropertyChanged(nameof(ShowSendDB));
			}
		}

		public string Version
		{
			get
			{
				return "Version : " + VersionTracking.CurrentVersion;
			}
		}

		public IList<ProfileItemModel> ProfileItemModels
		{
			get => _profileItemModels;
			set
			{
				_profileItemModels = value;
				OnPropertyChanged(nameof(ProfileItemModels));
			}
		}

		/// <summary>
		/// The getter always returns null, so a list bound to it never keeps a selection: selecting
		/// FAQ runs FAQCommand, then the change notification makes the list read null back and
		/// clear the highlight. A null value only raises the notification.
		/// </summary>
		public ProfileItemModel SelectedProfileItem
		{
			get => null;
			set
			{
				if (value.IsNotNull())
				{
					value.ItemCommand.Execute(null);
				}

				OnPropertyChanged(nameof(SelectedProfileItem));
			}
		}

		public string Title { get => "Lanveria Help"; }

		public GetHelpViewModel(bool fromLogin = false)
		{
			_fromLogin = fromLogin;

			PopulateProfileItems();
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

		#region Icon Actions
		/// <summary>
		/// Each command property builds a new command whenever it is read, so every item gets its
		/// own instance. Example: on Android, not opened from login and before the hidden gesture,
		/// the list holds FAQ, guide, web, email, phone and error report, six entries; Send db is
		/// added only once ShowSendDB is true.
		/// </summary>
		private void PopulateProfileItems()
		{
			var profileItem1 = new ProfileItemModel()
			{
				Icon = "\uF2D6",
				ItemName = "FAQ",
				ItemCommand = FAQCommand,
			};

			var profileItem2 = new ProfileItemModel()
			{
				Icon = "\uFE7D",
				ItemName = "Quick Start Guide",
				ItemCommand = GetStartedGuideCommand,
			};
			var profileItem3 = new ProfileItemModel()
			{
				Icon = "\uF59F",
				ItemName = "Contact us by web",
				ItemCommand = ContactUSWebCommand
			};

			var profileItem4 = new ProfileItemModel()
			{
				Icon = "\uF1F0",
				ItemName = "Contact us by email",
				ItemCommand = ContactUSEmailCommand
			};

			var profileItem5 = new ProfileItemModel()
			{
				Icon = "\uF3F2",
				ItemName = "Contact us by phone",
				ItemCommand = ContactUSPhoneCommand
			};
			var profileItem99 = new ProfileItemModel()
			{
				Icon = "\uFE67",
				ItemName = "Send error report",
				ItemCommand = SendErrorReportCommand
			};

			var profileItem22 = new ProfileItemModel()
			{
				Icon = "\uF1F0",
				ItemName = "Send db",
				ItemCommand = SendDBCommand
			};

			var profileItems = new List<ProfileItemModel>();

			profileItems.Add(profileItem1);
			profileItems.Add(profileItem2);
			profileItems.Add(profileItem3);
			profileItems.Add(profileItem4);

			// The phone entry is left out on UWP.
			if (Device.RuntimePlatform != Device.UWP)
				profileItems.Add(profileItem5);

			if (!_fromLogin)
				profileItems.Add(profileItem99);

			if (ShowSendDB)
				profileItems.Add(profileItem22);

			ProfileItemModels = profileItems;
		}

		/// <summary>
		/// FeatureNotSupportedException gets its own message for devices without mail support; any
		/// other failure is logged before its message is shown.
		/// </summary>
		public async Task SendEmail()
		{
			string subject = "New Message from Lanveria Mobile ";
			string messageBody = "";
			var recipients = new List<string>();
			recipients.Add("support@helpdesk.example");

			try
			{
				var message = new EmailMessage
				{
					Subject = subject,
					Body = messageBody,
					To = recipients
				};
				await Email.ComposeAsync(message);
			}
			catch (FeatureNotSupportedException fbsEx)
			{
				await ShowMessage("Unable to Load Email", "Unfortunately your device does not support the sending of an email.");
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				await ShowMessage("Unable to Load Email", "The email could not be opened.");
				
			}
		}

		/// <summary>
		/// Only pushes the phone-number popup; no call is placed from here.
		/// </summary>
		public async Task PlacePhoneCall()
		{
			var toastPhoneNumberPopup = new ToastPhoneNumberPopup();
			await PopupNavigation.Instance.PushAsync(toastPhoneNumberPopup);
		}
		#endregion

		#region Error Reporting
		/// <summary>
		/// A result equal to the cancel marker returns before anything is logged or the busy state
		/// is set. Otherwise the user's description is written to the log before the log files are
		/// submitted.
		/// </summary>
		private async Task SendErrorReport()
		{
			var userMessage = await GetUserErrorDescription();

			if (userMessage == "usercancel")
			{
				return;
			}

			LogManager.Info(userMessage);

			try
			{
				IsBusyTitle = "Submitting report to developers";
				IsBusy = true;

				Thread.Sleep(500);

				var platformFileSystem = Ioc.Get<PlatformFileSystem>();
				// SubmitDiagnostics runs on a worker thread with the primary and rollover log file
				// paths; its boolean result picks which alert is shown.
				var isSubmitted = await Task.Run(() => Ioc.Get<DebugManager>().SubmitDiagnostics(platformFileSystem.PrimaryLogFilePath(), platformFileSystem.RolloverLogFilePath()));
				if (isSubmitted)
				{
					await ShowAlertAsync(
						   "Lanveria",
							"Report submitted to developers",
							"OK");
				}
				else
				{
					await ShowAlertAsync(
						   "Lanveria",
							"Could not submit report to developers",
							"OK");
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				await ShowAlertAsync(
						 "Lanveria",
						 "Could not submit report to developers",
						 "OK");
			}
			finally
			{
				// Runs after success, failure or exception, so the busy overlay and its title are
				// always cleared.
				IsBusy = false;
				IsBusyTitle = "";
			}

		}

		/// <summary>
		/// Turns the popup's callback into an awaitable result: the task completes only when the
		/// popup invokes the callback, and TrySetResult ignores any later calls.
		/// </summary>
		private async Task<string> GetUserErrorDescription()
		{
			var completionSource = new TaskCompletionSource<string>();
			var errorReportPopup = new ErrorReportPopup(userMessage => completionSource.TrySetResult(userMessage));
			await PopupNavigation.Instance.PushAsync(errorReportPopup);

			return await completionSource.Task;
		}
		#endregion

		#region Review Page
		private async Task OpenReviewPage()
		{
			ReviewAppService.RequestReview();
		}
		#endregion

		#region Demo
		private async Task DemoReviewPopup()
		{
			ShowToast("test toast message");
		}
		#endregion

		/// <summary>
		/// Attaches both database files from the personal documents folder to a composed mail,
		/// which the user still has to send from the mail app.
		/// </summary>
		private async Task SendDB()
		{
			var fileDatabase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "lanveria.db");
			var mrFileDatabase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "lanveriamr.db");
			var recipients = new List<string>();
			recipients.Add("developer1@helpdesk.example");
			recipients.Add("developer2@helpdesk.example");

			try
			{
				var message = new EmailMessage
				{
					Subject = "lanveria db",
					Body = "hope this helps",
					To = recipients,
					Attachments =
					{
						new EmailAttachment(fileDatabase),
						new EmailAttachment(mrFileDatabase),
					}
				};
				await Email.ComposeAsync(message);
			}
			catch (FeatureNotSupportedException)
			{
				await ShowMessage("Unable to Load Email", "Unfortunately your device does not support the sending of an email.");
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				await ShowMessage("Unable to Send Database", "The database could not be sent.");
			}
		}

		/// <summary>
		/// Hidden gesture: taps one to four do nothing; the fifth sets ShowSendDB and rebuilds the
		/// list so the Send db entry appears.
		/// </summary>
		private void DisplaySendDB()
		{
			_taps++;

			if (_taps >= 5)
			{
				ShowSendDB = true;

				PopulateProfileItems();
			}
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

		public ICommand SendDBCommand => new AsyncCommand((_) => SendDB());

		public ICommand DisplaySendDBCommand => new Command<string>((nothing) => 
		{
			DisplaySendDB();
		});

		public ICommand GetStartedGuideCommand => new AsyncCommand((_) => NavigationService.NavigateModallyToAsync(new AboutView(), true));
		public ICommand FAQCommand => new Command<string>((nothing) => 
		{
			if (_fromLogin)
			{
				StartupNavigationService.DisplayHelpWebView(HelpWebViewType.FAQ);
			}
			else
			{
				NavigationService.NavigateModallyToAsync(new HelpView(HelpWebViewType.FAQ), true);
			}
		});

		/// <summary>
		/// On Android the contact page opens in the external browser, with the app version as a
		/// query value. Other platforms show it in the in-app help web view: through the startup
		/// service when opened from login, or as a modal HelpView otherwise.
		/// </summary>
		public ICommand ContactUSWebCommand => new Command<string>((nothing) =>
		{
			if (_fromLogin)
			{
				if(Device.RuntimePlatform == Device.Android)
				{
					Browser.OpenAsync("https://www.helpdesk.example/mobile/contact?v=" + VersionTracking.CurrentVersion);
				}
				else
				{
					StartupNavigationService.DisplayHelpWebView(HelpWebViewType.ContactUs);
				}
			}
			else
			{
				if (Device.RuntimePlatform == Device.Android)
				{
					Browser.OpenAsync("https://www.helpdesk.example/mobile/contact?v=" + VersionTracking.CurrentVersion);
				}
				else
				{
					NavigationService.NavigateModallyToAsync(new HelpView(HelpWebViewType.ContactUs), true);
				}
					
			}
		});

		public ICommand ContactUSEmailCommand => new AsyncCommand((_) => SendEmail());
		public ICommand ContactUSPhoneCommand => new AsyncCommand((_) => PlacePhoneCall());

		public ICommand SendErrorReportCommand => new AsyncCommand((_) => SendErrorReport());

		public ICommand LeaveReviewCommand => new AsyncCommand((_) => OpenReviewPage());

		#endregion
	}
}
