/*
 * Backs a slide-up menu by holding a title and a list of entries, filled from a caller's list or,
 * for the private group participant type, from a fixed pair, and runs an entry's command when it
 * is selected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Essentials;

namespace Lanveria.Forms.ViewModels.Shared
{
	public class SlideUpMenuViewModel : BaseViewModel
	{
		string _title;
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged(nameof(Title));
			}
		}

		IList<SlideUpMenuModel> _menuModels;
		public IList<SlideUpMenuModel> MenuModels
		{
			get { return _menuModels; }
			set
			{
				_menuModels = value;
				OnPropertyChanged(nameof(MenuModels));
			}
		}

		/// <summary>
		/// The getter always returns null, so a bound list keeps no selection and the same entry
		/// can be picked again. Setting a non-null entry runs its Command with an empty string, and
		/// null is ignored.
		/// </summary>
		public SlideUpMenuModel SelectedMenuItem
		{
			get { return null; }
			set
			{
				if (value.IsNotNull())
				{
					value.Command.Execute(string.Empty);
				}
			}
		}

		public SlideUpMenuViewModel(MenuTypes menuTypes, string title)
		{
			// Any other menu type leaves MenuModels null.
			if (menuTypes == MenuTypes.PrivateGroupParticipant)
			{
				BuildPrivateGroupParticipantMenu();
			}
			Title = title;
		}

		public SlideUpMenuViewModel(List<SlideUpMenuModel> menuItems, string title)
		{
			MenuModels = menuItems;
			Title = title;
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();
		}

		public override async Task UninitializeAsync()
		{
			await base.UninitializeAsync();
		}

		void BuildPrivateGroupParticipantMenu()
		{
			// Both entries are bound to BackCommand, so either one only calls GoBack.
			var items = new List<SlideUpMenuModel>
			{
				new SlideUpMenuModel {MenuIcon = "\uF848", Name = "Make group admin", Command = BackCommand},
				new SlideUpMenuModel {MenuIcon = "\uF015", Name = "Remove", Command = BackCommand}
			};
			MenuModels = items;
		}

		/// <summary>
		/// Each read of this property builds a new AsyncCommand.
		/// </summary>
		public ICommand BackCommand => new AsyncCommand(_ =>GoBack());
	}
}
