/*
 * Declares a timer started with a delay, an interval and a callback, and a factory that produces
 * timers.
 */
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure
{
    public interface PlatformTimer
    {
        void Start(TimeSpan startDelay, TimeSpan interval, Action callback);
        void Stop();
    }

    public interface PlatformTimerFactory
    {
        PlatformTimer GetPlatformTimer();
    }
}
