// Stand-in for Xamarin.Essentials' Platform (its Android build): the start-up call an Android activity makes, and the current activity.
namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>The activity Essentials was started with.</summary>
        public static Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
            CurrentActivity = activity;
            IsInitialized = true;
        }
    }
}
