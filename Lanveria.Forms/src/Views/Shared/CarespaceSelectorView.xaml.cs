/*
 * Hosts a carespace selection page whose XAML is built first, then bound to a view model that
 * receives all four constructor arguments unchanged.
 */
using System;
using System.Collections.Generic;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.XamarinForms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarespaceSelectorView : ContentPage
	{
		public CarespaceSelectorView(List<CarespaceFilterModel> carespaces, bool runGoBack, bool tapSelects, Action<List<CarespaceFilterModel>> onDone)
		{
			InitializeComponent();

			// Set after InitializeComponent, so the XAML bindings resolve against this view model,
			// which decides what happens on selection and completion.
			BindingContext = new CarespaceSelectorViewModel(carespaces, runGoBack, tapSelects, onDone);
		}
	}
}
