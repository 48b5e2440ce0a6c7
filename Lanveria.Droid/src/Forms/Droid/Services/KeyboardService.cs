/*
 * Hides the soft keyboard for the focused view of the current activity, then clears focus from the
 * window's decor view; it does nothing when no activity is current.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Plugin.CurrentActivity;
using Lanveria.Forms.Services;

namespace Lanveria.Forms.Droid.Services
{
    class KeyboardService : IKeyboardService
    {
        public void HideKeyboard()
        {
            var activity = CrossCurrentActivity.Current.Activity;

            if (activity?.GetSystemService(Context.InputMethodService) is InputMethodManager inputMethodManager && activity != null)
            {                
                inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus?.WindowToken, HideSoftInputFlags.None);
                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
