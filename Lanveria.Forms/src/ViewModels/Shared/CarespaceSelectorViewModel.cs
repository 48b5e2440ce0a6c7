/*
 * Lets the user pick at most one carespace from a list that can be searched by name, and hands the
 * pick back to whoever opened the screen. The constructor copies the given list into Carespaces
 * and clears every IsSelected flag. The list view binds to FilteredCarespaces and writes each tap
 * into SelectedCarespace, which toggles the tapped item and clears all the others. The pick is
 * sent right away on a tap when TapSelects is set, or otherwise through DoneCommand. It goes to
 * the onDone callback if one was given, or else as a MessagingCenter "selectedcarespace" message,
 * and the screen then navigates back modally when runGoBack is set.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.XamarinForms.Controls.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared
{
	public class CarespaceSelectorViewModel : BaseViewModel
	{
		readonly Action<List<CarespaceFilterModel>> _onDone = null;

		bool _tapSelects;

		public bool TapSelects
		{
			get { return _tapSelects; }
			set
			{
				_tapSelects = value;
				OnPropertyChanged();
				// NotTapSelects is computed from this flag, so its change is raised too, or
				// bindings to it would keep the old value.
				OnPropertyChanged(nameof(NotTapSelects));
			}
		}

		public CarespaceSelectorViewModel(List<CarespaceFilterModel> carespaces, bool runGoBack, bool tapSelects, Action<List<CarespaceFilterModel>> onDone)
		{
			_onDone = onDone;
			_runGoBack = runGoBack;
			_tapSelects = tapSelects;
			Carespaces = new ObservableCollection<CarespaceFilterModel>(carespaces);
			// The selector opens with nothing picked, whatever state the incoming items carried.
			Carespaces.ForEach(x => x.IsSelected = false);
		}

		private async void CarespaceSelected(CarespaceFilterModel value)
		{
			// The old state is read before everything is cleared, so tapping the picked item
			// unpicks it. Tapping A then B leaves only B picked, and tapping A twice leaves
			// nothing picked.
			var wasSelected = value.IsSelected;
			Carespaces.ForEach(x => x.IsSelected = false);

			value.IsSelected = !wasSelected;

			// In tap mode the result goes out at once and may be an empty list when the tap
			// unpicked the item.
			if (TapSelects)
			{
				await SendSelectedCarespace();
			}
		}

		private string currentFilterScreen;
		public string Title => "Select a Carespace";

		public bool NotTapSelects => !TapSelects;

		bool _runGoBack = true;

		ObservableCollection<CarespaceFilterModel> _carespaces;

		#region PUBLIC METHODS
		private string _searchText { get; set; }
		public string SearchText
		{
			get { return _searchText; }
			set
			{
				_searchText = value;
				// Only FilteredCarespaces is raised, so the list is queried again on every change
				// of the text.
				OnPropertyChanged(nameof(FilteredCarespaces));
			}
		}

		public ObservableCollection<CarespaceFilterModel> Carespaces
		{
			get { return _carespaces; }
			set
			{
				_carespaces = value;
				OnPropertyChanged();
			}
		}

		public ObservableCollection<CarespaceFilterModel> FilteredCarespaces
		{
			get
			{
				if (!string.IsNullOrEmpty(SearchText))
				{
					// Matching is a case-insensitive substring test on Name, and items with an
					// empty name are left out. For example, "north" matches "Northside". Each read
					// builds a new collection.
					return new ObservableCollection<CarespaceFilterModel>(Carespaces?.ToList()?
						.Where(s => !string.IsNullOrEmpty(s.Name) && s.Name.ToLower().Contains(SearchText.ToLower())));
				}
				else
				{
					return Carespaces;
				}
			}
		}

		public CarespaceFilterModel SelectedCarespace
		{
			// The getter always returns null, so the list never keeps a selection and the same row
			// can be tapped again to toggle it. Raising the change in the setter clears the row's
			// highlight.
			get=> null; 
			set
			{
				if (value.IsNotNull())
					CarespaceSelected(value);

				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The callback takes precedence over the message. Both paths send the items still marked
		/// selected (zero or one), and both go back only when _runGoBack is true.
		/// </summary>
		private async Task SendSelectedCarespace()
		{
			if (_onDone == null)
			{
				MessagingCenter.Send(this, "selectedcarespace", Carespaces.Where(x => x.IsSelected == true).ToList());

				if (_runGoBack)
				{
					await NavigationService.NavigateModallyBackAsync(true);
				}
			}
			else
			{
				_onDone?.Invoke(Carespaces.Where(x => x.IsSelected == true).ToList());
				if (_runGoBack)
				{
					await NavigationService.NavigateModallyBackAsync(true);
				}
			}
		}
		#endregion
		#region COMMANDS

		public ICommand BackCommand => new AsyncCommand(_ => GoBack());
		public ICommand DoneCommand => new AsyncCommand(_ => SendSelectedCarespace());
		public object MessagingCenterTopics { get; private set; }
		#endregion

	}
}
