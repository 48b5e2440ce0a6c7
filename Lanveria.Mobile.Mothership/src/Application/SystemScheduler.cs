/*
 * Turns platform timers into periodic events on the bus. Every 20 seconds, 60 seconds and 30
 * minutes it publishes a matching marker event, and each timer's first tick comes one period after
 * Start. Start does nothing if the scheduler is already started. Stop stops and discards every
 * timer, so a later Start creates fresh ones.
 */
using System;
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Application
{
    public class SystemScheduler : SystemServiceBase
    {
        /// <summary>
        /// Holds every timer this scheduler started, so Stop can stop them.
        /// </summary>
        private List<PlatformTimer> RunningTimers = new List<PlatformTimer>();

        private readonly EventBus _eventBus;
        private readonly PlatformTimerFactory _platformTimerFactory;
        
        public SystemScheduler(
            EventBus eventBus,
            PlatformTimerFactory platformTimerFactory)
        {
            _eventBus = eventBus;
            _platformTimerFactory = platformTimerFactory;
        }

        public override void Start()
        {
            try
            {
                if (Started)
                {
                    return;
                }

                AddTimer(TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(60), SixtySecondCallBack);
                AddTimer(TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(20), TwentySecondCallBack);
                AddTimer(TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(30), ThirtyMinuteCallBack);

                Started = true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public override void Stop()
        {
            try
            {
                RunningTimers.ForEach(n => n.Stop());
                RunningTimers.Clear();
                
                Started = false;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Starts the timer before recording it, so a timer whose Start throws is not kept in
        /// RunningTimers.
        /// </summary>
        private void AddTimer(TimeSpan startDelay, TimeSpan duration, Action callback)
        {
            var timer = _platformTimerFactory.GetPlatformTimer();
            timer.Start(startDelay, duration, callback);
            RunningTimers.Add(timer);
        }

        private void ThirtyMinuteCallBack()
        {
            _eventBus.Publish(new SystemScheduler30MinuteFired());
        }

        private void SixtySecondCallBack()
        {
            _eventBus.Publish(new SystemSchedulerOneMinuteFired());
        }

        private void TwentySecondCallBack()
        {
            _eventBus.Publish(new SystemScheduler20SecondsFired());
        }
    }

    /// <summary>
    /// Empty marker events. Subscribers act on their arrival, which the bus delivers on thread-pool
    /// tasks.
    /// </summary>
    public class SystemSchedulerOneMinuteFired : TransientEvent
    {
        
    }

    public class SystemScheduler30MinuteFired : TransientEvent
    {
        
    }

    public class SystemScheduler20SecondsFired : TransientEvent
    {
        
    }
}
