/*
 * Shows a patient case's detail page. The constructor resolves a view model from the container,
 * passing the thread and case models as named constructor arguments, and binds the page to it. A
 * back press is handed to the view model, and disposing the page disposes that view model once.
 */
using System;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using Ninject.Parameters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Lanveria.Forms.Views.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseDetailsView : ContentPage, IDisposable
    {
        PatientCaseDetailsViewModel ViewModel;

        public PatientCaseDetailsView(ThreadModel threadModel, PatientCaseModel patientCaseModel)
        {
            InitializeComponent();
            // Ninject matches each ConstructorArgument by parameter name, so these strings must
            // equal the view model constructor's parameter names.
            ViewModel = Ioc.Get<PatientCaseDetailsViewModel>(new ConstructorArgument("threadModel", threadModel),
                                                             new ConstructorArgument("patientCaseModel", patientCaseModel));
            BindingContext = ViewModel;
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ((Frame)sender).BackgroundColor = Color.Teal;
        }

        protected override bool OnBackButtonPressed()
        {
            if (ViewModel.IsNotNull()) ViewModel.GoBack();
            // Returning true consumes the back press, leaving navigation to GoBack.
            return true;
        }

        private void EditorControl_OnFocused(object sender, EventArgs e)
        {
            // On iOS only, scrolls to the current offsets with animation; the returned task is not
            // awaited.
            if (DeviceInfo.Platform.Equals(DevicePlatform.iOS))
                scrollView.ScrollToAsync(scrollView.ScrollX, scrollView.ScrollY, true);
        }

        #region IDisposable Support
        protected bool disposed = false;

        ~PatientCaseDetailsView()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (disposed)
                return;

            // The finalizer passes false, so only an explicit Dispose touches the view model.
            if (disposing)
            {
                ViewModel.Dispose();
            }

            disposed = true;
        }

        #endregion
    }
}
