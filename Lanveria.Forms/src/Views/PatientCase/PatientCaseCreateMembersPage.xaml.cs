/*
 * Builds a page that loads its compiled XAML and then binds to a view model resolved through
 * Ninject, passing in the patient case create model it was given.
 */
using Ninject;
using Ninject.Parameters;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatientCaseCreateMembersPage : ContentPage
	{
		public PatientCaseCreateMembersPage(PatientCaseCreateModel patientCaseCreateModel)
		{
			InitializeComponent();
			// The argument is matched by name, so "patientCaseCreateModel" must equal the view
			// model constructor's parameter name; renaming either side breaks resolution.
			BindingContext = Ioc.Get<PatientCaseCreateMembersViewModel>(
				new ConstructorArgument(
					"patientCaseCreateModel",
					patientCaseCreateModel
				)
			);
		}
	}
}
