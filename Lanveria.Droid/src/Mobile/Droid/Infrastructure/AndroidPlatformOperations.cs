/*
 * Implements the platform operations contract for Android, where re-registering notifications does
 * nothing and returns at once.
 */
using Android.Media;
using Java.Util;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Helpers;
using Lanveria.Mobile.Mothership.Infrastructure;
using Xamarin.Forms;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    public class AndroidPlatformOperations : PlatformOperations
    {
        public void ReregisterNotifications()
        {
            
        }
    }
}
