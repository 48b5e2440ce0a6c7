/*
 * Shows the dialing codes from MobileNumberValidation.DialingCodes, filtered by country name, and
 * reports the tapped code over MessagingCenter. The message name is the callback string given to
 * the constructor, so a caller can listen under its own key. The constructor starts with an empty
 * list, and LoadCodes fills it. A tap lands in SelectedCountryCode, which sends the message and
 * goes back.
 */
using Lanveria.Forms.Services;
using Lanveria.Forms.Views;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.XamarinForms.Controls.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared
{
	public class CountryCodeViewModel : BaseViewModel
	{
		private string _searchText { get; set; }
		public string SearchText
		{
			get { return _searchText; }
			set
			{
				_searchText = value;
				OnPropertyChanged(nameof(FilteredCountryCodes));
			}
		}

		public ObservableCollection<CountryDialingCode> FilteredCountryCodes
		{
			get
			{
				if (!string.IsNullOrEmpty(SearchText))
				{
					// Matching is a case-insensitive substring test on CountryName, and entries
					// with an empty name are skipped.
					return new ObservableCollection<CountryDialingCode>(CountryCodes?.ToList()?
						.Where(s => !string.IsNullOrEmpty(s.CountryName) && s.CountryName.ToLower().Contains(SearchText.ToLower())));
				}
				else
				{
					return CountryCodes;
				}
			}
		}

		ObservableCollection<CountryDialingCode> _countryCodes;
		public ObservableCollection<CountryDialingCode> CountryCodes
		{
			get => _countryCodes;
			set
			{
				_countryCodes = value;
				OnPropertyChanged();
				// With no search text, FilteredCountryCodes returns this same collection, so
				// replacing it must refresh the filtered view too.
				OnPropertyChanged(nameof(FilteredCountryCodes));
			}
		}

		public CountryDialingCode SelectedCountryCode
		{
			// The getter always returns null, so the same row can be tapped again and the setter
			// still fires.
			get => null;
			set
			{
				if (value.IsNotNull())
					OnSelectedMessage(value);
				OnPropertyChanged();
			}
		}

		string _currentControl;
		public string Title => "Country Codes";

		public CountryCodeViewModel(string callbackString)
		{
			_currentControl = callbackString;
			CountryCodes = new ObservableCollection<CountryDialingCode>();
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();
		}

		public override async Task UninitializeAsync()
		{
			await base.UninitializeAsync();
		}

		public async Task LoadCodes()
		{
			// A call made while a load is under way returns without doing anything.
			if (IsBusy)
				return;

			IsBusy = true;

			CountryCodes = new ObservableCollection<CountryDialingCode>(MobileNumberValidation.DialingCodes);

			// Without the yield the method would finish synchronously. Yielding returns control to
			// the caller before IsBusy is cleared.
			await Task.Yield();
			IsBusy = false;
		}

		private void OnSelectedMessage(CountryDialingCode value)
		{
			if (value.IsNull()) return;
			// The message goes out before navigation starts. GoBack's task is not awaited here.
			MessagingCenter.Send(this, _currentControl, value);

			GoBack();
		}

		public ICommand BackCommand => new AsyncCommand(_ => GoBack());
	}
}
