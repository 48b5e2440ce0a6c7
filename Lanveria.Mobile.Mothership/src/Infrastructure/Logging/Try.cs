using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Logging
{
    // This helper class is really helpful for exceptions we want to ignore in an elegant way
    public class Try
    {
        public static void IgnoreExceptions(System.Action action)
        {
            try
            {
                action();
            }
            catch
            {
                // ignored
            }
        }
    }
}
