// Stand-in for Rg.Plugins.Popup.Extensions: the app imports this namespace but calls none of its extension methods.
namespace Rg.Plugins.Popup.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
