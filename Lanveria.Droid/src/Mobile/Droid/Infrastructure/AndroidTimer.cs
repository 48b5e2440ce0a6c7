/*
 * Wraps System.Threading.Timer behind the platform timer interface, and the factory hands out a
 * new, independent timer on each call. Each timer object keeps at most one underlying timer alive.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    public class AndroidTimer : PlatformTimer
    {

        private System.Threading.Timer _baseTimer;

        public void Start(TimeSpan startDelay, TimeSpan interval, Action callback)
        {
            try
            {
                // Disposing the previous timer first means a second call to Start replaces the
                // schedule instead of adding another one.
                _baseTimer?.Dispose();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

            // The callback runs on a thread-pool thread, first after startDelay and then every
            // interval.
            _baseTimer = new System.Threading.Timer((state) =>
            {
                callback();
            }, null, startDelay, interval);
        }

        public void Stop()
        {
            _baseTimer?.Dispose();
        }
    }

    public class AndroidTimerFactory : PlatformTimerFactory
    {
        public PlatformTimer GetPlatformTimer()
        {
            return new AndroidTimer();
        }
    }


}
