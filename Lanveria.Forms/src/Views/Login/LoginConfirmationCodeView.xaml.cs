/*
 * Shows a login confirmation-code page bound to a view model built from an email address and phone
 * number. Both constructors and the public method create a new view model, store it in the field,
 * then set it as the binding context.
 */
using System.Runtime.CompilerServices;
using Lanveria.Forms.Models.Login;
using Lanveria.Forms.ViewModels.Login;
using Lanveria.XamarinForms.Controls;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Login
{
    public partial class LoginConfirmationCodeView : ContentPage
    {
        #region Private Properties
        private LoginConfirmationCodeViewModel LoginConfirmationCodeViewModel;
        #endregion

        #region Constructors
        public LoginConfirmationCodeView()
        {
            InitializeComponent();

            // With no login model, both the email and phone arguments are empty strings.
            LoginConfirmationCodeViewModel = new LoginConfirmationCodeViewModel(string.Empty, string.Empty);
            this.BindingContext = LoginConfirmationCodeViewModel;
        }

        public LoginConfirmationCodeView(LoginHomeModel loginHomeModel)
        {
            InitializeComponent();

            // A null loginHomeModel throws here, before any binding context is set.
            LoginConfirmationCodeViewModel = new LoginConfirmationCodeViewModel(loginHomeModel.EmailAddress, loginHomeModel.PhoneNumber);
            this.BindingContext = LoginConfirmationCodeViewModel;
        }
        #endregion

        #region Public Methods
        public void NewLoginConfirmationCodePage(LoginHomeModel loginHomeModel)
        {
            // Replacing only the field would not refresh the page; bindings follow BindingContext,
            // so it is reassigned on the next line.
            LoginConfirmationCodeViewModel = new LoginConfirmationCodeViewModel(loginHomeModel.EmailAddress, loginHomeModel.PhoneNumber);
            this.BindingContext = LoginConfirmationCodeViewModel;
        }
        #endregion
    }
}
