/*
 * Shows a patient case's next-of-kin details, bound to a view model that the IoC container builds
 * from the given thread model. The back button is handed to the view model. While the view is
 * read-only, tapping the phone number or email opens the dialer or mail composer, and any failure
 * is logged.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.Mobile.Mothership;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatientCaseNextOfKinView : ContentPage
	{
		private PatientCaseNextOfKinViewModel viewModel;
		public PatientCaseNextOfKinView(ThreadModel threadModel)
		{
			InitializeComponent();
			// The argument name "threadModel" must match the view model's constructor parameter
			// name, or Ninject cannot bind it.
			viewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<PatientCaseNextOfKinViewModel>(new Ninject.Parameters.ConstructorArgument("threadModel", threadModel));
			BindingContext = viewModel;
		}

		protected override bool OnBackButtonPressed()
		{
			viewModel.GoBack();
			// Returning true consumes the back press, so navigation is left to GoBack.
			return true;
		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// Taps act only in read-only mode, so tapping while editing does nothing.
			if (!viewModel.IsEditable)
			{
				try
				{
					Xamarin.Essentials.PhoneDialer.Open(viewModel.PatientCaseNextOfKinModel.PhoneNumber);
				}
				catch (Xamarin.Essentials.FeatureNotSupportedException ex)
				{
					LogManager.Error($"tap phone : {ex.Message}", ex);
				}
				catch (Exception ex)
				{
					LogManager.Error($"tap phone : {ex.Message}", ex);
				}
			}
		}
		private void TapGestureRecognizer_Tapped_Email(object sender, EventArgs e)
		{
			if (!viewModel.IsEditable)
			{
				try
				{
					var email = viewModel.PatientCaseNextOfKinModel.Email;
					if(email.IsNotNullOrEmpty())
					{
						// Subject and body are empty, and the next-of-kin address is the only
						// recipient.
						Xamarin.Essentials.Email.ComposeAsync(string.Empty, string.Empty, new string[] { email });
					}
					
				}
				catch (Xamarin.Essentials.FeatureNotSupportedException ex)
				{
					LogManager.Error($"tap email : {ex.Message}", ex);
				}
				catch (Exception ex)
				{
					LogManager.Error($"tap email : {ex.Message}", ex);
				}
			}
		}
	}
}
