// Stand-in for Xamarin.CommunityToolkit.Extensions: the app imports this namespace but uses none of its types.
namespace Xamarin.CommunityToolkit.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
