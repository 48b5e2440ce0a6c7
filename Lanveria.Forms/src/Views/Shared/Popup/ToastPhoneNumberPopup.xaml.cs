/*
 * Shows a popup with a fixed list of flagged telephone numbers and opens the device dialer for the
 * one the user taps. The page is its own binding context, so the Error and Numbers setters refresh
 * the view. After a tap it dials and then closes, unless the device cannot dial, in which case the
 * popup stays open showing the error.
 */
using Rg.Plugins.Popup.Pages;
using Lanveria.Forms.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Lanveria.Forms.Views.Shared.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ToastPhoneNumberPopup : PopupPage
	{
		private readonly Action<bool> setResultAction;
		private string _error;
		private IList<TelephoneNumbers> _numbers;

		public string Error
		{
			get => _error;
			set
			{
				_error = value;
				// Passing null reports every property as changed, not just Error.
				OnPropertyChanged(null);
			}
		}

		public IList<TelephoneNumbers> Numbers
		{
			get => _numbers;
			set
			{
				_numbers = value;
				OnPropertyChanged(null);
			}
		}

		public ToastPhoneNumberPopup()
		{
			InitializeComponent();
			Numbers = new List<TelephoneNumbers>()
			{
				new TelephoneNumbers { Flag = "za.png" ,  Number = "+27 10 555 0100"},
				new TelephoneNumbers { Flag = "gb.png" ,  Number = "+44 20 7946 0000"}
			};
			BindingContext = this;
		}

		void OnSelectedNumber(TelephoneNumbers value)
		{
			try
			{
				Xamarin.Essentials.PhoneDialer.Open(value.Number);
			}
			catch (ArgumentNullException)
			{
			}
			catch (Xamarin.Essentials.FeatureNotSupportedException)
			{
				// Only this case sets Error; other exceptions are swallowed, so the popup still
				// closes.
				Error = "Unfortunately your device does not support the making of an phone calls.";
			}
			catch (Exception)
			{ }
			finally
			{
				// Runs whether or not dialing succeeded, so the popup closes after a tap unless an error is shown.
				if (string.IsNullOrEmpty(Error))
					Close();
			}
		}

		async void Close()
		{
			await NavigationService.ClosePopup();
			setResultAction?.Invoke(false);
		}

		void CloseButton_Clicked(object sender, System.EventArgs e)
		{
			Close();
		}

		void ListView_ItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem below raises ItemSelected again with null, and this return
			// keeps that second event from dialing.
			if (e.SelectedItem.IsNull())
				return;
			OnSelectedNumber((TelephoneNumbers)e.SelectedItem);
			((ListView)sender).SelectedItem = null;
		}
	}
}
