// Stand-in for Xamarin.CommunityToolkit.ObjectModel: the app imports this namespace but uses none of its types.
namespace Xamarin.CommunityToolkit.ObjectModel
{
    internal static class NamespaceMarker
    {
    }
}
