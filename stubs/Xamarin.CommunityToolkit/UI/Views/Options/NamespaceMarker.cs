// Stand-in for Xamarin.CommunityToolkit.UI.Views.Options: the app imports this namespace but uses none of its types.
namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    internal static class NamespaceMarker
    {
    }
}
