/*
 * Connects the PIN page's child controls to PinNumberViewModel properties and commands by name, so
 * they follow whichever view model is the page's binding context.
 */
using Xamarin.Forms;
using Lanveria.Forms.ViewModels.Shared;

namespace Lanveria.Forms.Views.Shared
{
    public partial class PinNumberView : ContentPage
    {
        #region PIN TRAITEMENT

        /// <summary>
        /// Paths are resolved by name at run time, so renaming a view model property silently
        /// breaks the binding.
        /// </summary>
        private void InitializeBindings()
        {
            personnalizedCodeView.SetBinding(PersonnalizedCodeView.BackCommandProperty, nameof(PinNumberViewModel.BackCommand));
            // The path "." binds the control's BindingContext to the binding source itself, which
            // here is the page's own context.
            personnalizedCodeView.SetBinding(BindingContextProperty, ".");
            personnalizedCodeView.SetBinding(PersonnalizedCodeView.TitleProperty, nameof(PinNumberViewModel.Title));

            leftStretchButtonView.SetBinding(BindingContextProperty, ".");
            leftStretchButtonView.SetBinding(LeftStretchButtonView.CommandProperty, nameof(PinNumberViewModel.DoneCommand));
            // The done button stays disabled while IsValid is false.
            leftStretchButtonView.SetBinding(IsEnabledProperty, nameof(PinNumberViewModel.IsValid));

            openstep1.SetBinding(BindingContextProperty, ".");
            openstep1.SetBinding(IsVisibleProperty, nameof(PinNumberViewModel.SetLoginPin));

            openstep2.SetBinding(BindingContextProperty, ".");
            // TwoWay lets digits entered in the pin control flow back into PinCode.
            pin.SetBinding(PinCodeView.PinCodeProperty, nameof(PinNumberViewModel.PinCode), BindingMode.TwoWay);

            clearConfirmationComboView.SetBinding(BindingContextProperty, ".");
            numpadBackButton.SetBinding(Button.CommandProperty, nameof(PinNumberViewModel.NumpadBackCommand));
            // Both clear buttons share ShowClearButtons, so they show and hide together.
            numpadBackButton.SetBinding(IsVisibleProperty, nameof(PinNumberViewModel.ShowClearButtons));
            clearPinButton.SetBinding(Button.CommandProperty, nameof(PinNumberViewModel.ClearCommand));
            clearPinButton.SetBinding(IsVisibleProperty, nameof(PinNumberViewModel.ShowClearButtons));

            asynctool_forgotpw.SetBinding(BindingContextProperty, ".");
            forgotpw.SetBinding(Button.CommandProperty, nameof(PinNumberViewModel.ForgotCommand));
            forgotpw.SetBinding(IsVisibleProperty, nameof(PinNumberViewModel.FogotPasswordDisplay));
        }

        #endregion
    }
}
