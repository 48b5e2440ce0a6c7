/*
 * Builds a compiled XAML page and makes its binding context a view model resolved with the given
 * contact sharing detail and callback.
 */
using Ninject.Parameters;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.ContactSharing;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactSharingDetailSelectionView : ContentPage
    {
        public ContactSharingDetailSelectionView(ContactSharingDetail contactSharingDetails, Action<ContactSharingDetail> callback)
        {
            InitializeComponent();
            // The strings must match the view model constructor's parameter names, because
            // Ninject's ConstructorArgument is matched by name.
            BindingContext = Ioc.Get<ContactSharingDetailSelectionViewModel>(new ConstructorArgument("contactSharingDetails", contactSharingDetails),
                                                                             new ConstructorArgument("callback", callback));
        }

        /// <summary>
        /// Only defers to the base page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
