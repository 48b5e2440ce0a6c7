using System;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Helpers.Async
{
    /// <summary>
    /// Waits for async work from code that must answer synchronously. The work runs on the thread
    /// pool, so a caller on the UI thread does not deadlock on its own synchronisation context.
    /// </summary>
    public static class AsyncHelper
    {
        public static T RunSync<T>(Func<Task<T>> func)
        {
            return Task.Run(func).GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            Task.Run(func).GetAwaiter().GetResult();
        }
    }
}
