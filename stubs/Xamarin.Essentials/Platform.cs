// Stand-in for Xamarin.Essentials' Platform: the start-up call an Android activity makes (its arguments are Android objects, taken as object).
namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static bool IsInitialized { get; private set; }

        // Nothing on the stand-in phone needs the activity or its saved state; the call only marks Essentials ready.
        public static void Init(object activity, object bundle)
        {
            IsInitialized = true;
        }
    }
}
