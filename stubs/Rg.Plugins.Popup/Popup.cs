// Stand-in for Rg.Plugins.Popup's Popup: the start-up call a platform host makes.
namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }

        // The stand-in's popup stack needs no platform context; the call only marks the plugin ready.
        public static void Init(object context)
        {
            IsInitialized = true;
        }
    }
}
