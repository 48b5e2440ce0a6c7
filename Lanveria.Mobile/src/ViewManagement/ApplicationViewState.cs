using System.Collections.Generic;

namespace Lanveria.Mobile.ViewManagement
{
    /// <summary>
    /// What the user interface shows: whether an activity of the app is on screen, and the
    /// unsent drafts of each channel.
    /// </summary>
    public static class ApplicationViewState
    {
        public static bool IsApplicationVisible { get; private set; }

        public static Dictionary<string, string> Drafts { get; } = new Dictionary<string, string>();

        public static void ActivityShown()
        {
            IsApplicationVisible = true;
        }

        public static void ActivityHidden()
        {
            IsApplicationVisible = false;
        }
    }
}
