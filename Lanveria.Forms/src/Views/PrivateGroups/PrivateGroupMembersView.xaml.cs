/*
 * Builds a Xamarin.Forms page whose XAML bindings read from a view model that Ninject resolves
 * with the given thread model.
 */
using Ninject;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PrivateGroups;
using Lanveria.Forms.ViewModels;
using Lanveria.Forms.ViewModels.PrivateGroups;
using Lanveria.Mobile.Mothership;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PrivateGroups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateGroupMembersView : ContentPage
    {
        PrivateGroupMembersViewModel viewModel;

        public PrivateGroupMembersView(ThreadModel threadModel)
        {
            InitializeComponent();
            // Ninject matches this argument by parameter name, so the view model constructor must
            // name its parameter threadModel or the supplied thread model is not used.
            viewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<PrivateGroupMembersViewModel>(new Ninject.Parameters.ConstructorArgument("threadModel", threadModel));
            BindingContext = viewModel;
        }
    }
}
