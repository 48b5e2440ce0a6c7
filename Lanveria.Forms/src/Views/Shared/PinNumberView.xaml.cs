/*
 * A Xamarin.Forms page whose constructor builds its compiled XAML and then resolves its view model
 * from the Ninject container, passing its two flags through as named constructor arguments.
 */
namespace Lanveria.Forms.Views.Shared {

    using Lanveria.Forms.ViewModels.Shared;

    using Ninject;
    using Ninject.Parameters;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinNumberView : ContentPage {
        public PinNumberView(bool setLoginPin = false, bool allowNavigation = false) {
            this.InitializeComponent();
            this.InitializeBindings();

            // Ninject matches each ConstructorArgument by parameter name, so these names must stay
            // equal to the view model's constructor parameter names.
            this.BindingContext = Lanveria.Mobile.Mothership.Application.Ioc.Get<PinNumberViewModel>(
                                          new ConstructorArgument(nameof(setLoginPin), setLoginPin),
                                          new ConstructorArgument(nameof(allowNavigation), allowNavigation)
                                      );
        }
    }
}
