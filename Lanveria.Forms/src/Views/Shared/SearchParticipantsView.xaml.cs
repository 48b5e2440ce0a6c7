using System.Collections.ObjectModel;
using Ninject;
using Ninject.Parameters;
using Lanveria.Forms.Models.PrivateGroups;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Mobile.Mothership;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared;

/// <summary>
///     Search participants view
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SearchParticipantsView
{
    /// <summary>
    ///     Constructor
    /// </summary>
    /// <param name="participants">Participants at the start</param>
    /// <param name="networkId">Id of the network</param>
    /// <param name="includePrivateGroups">Do we need to include private groups or network configs.</param>
    public SearchParticipantsView(ObservableCollection<ParticipantModel> participants, string networkId,
        bool includePrivateGroups = false)
    {
        // Builds the XAML controls first, so their bindings resolve against the view model once it
        // becomes the binding context.
        InitializeComponent();
        // Ninject matches each ConstructorArgument to a view model constructor parameter by name,
        // so renaming a parameter there breaks resolution at runtime, not at compile time.
        BindingContext = Lanveria.Mobile.Mothership.Application.Ioc.Get<SearchParticipantsViewModel>(
            new ConstructorArgument("participants", participants),
            new ConstructorArgument("networkId", networkId),
            new ConstructorArgument("includePrivateGroups", includePrivateGroups));
    }
}
