/*
 * Reports the app's visibility to the core. Start registers this object with the Application for
 * activity lifecycle callbacks, and Stop unregisters it. The _started flag makes a repeated call
 * to either method do nothing. Every resumed activity publishes a visible event and every paused
 * one a hidden event. Moving from one activity to another therefore publishes a hidden event
 * followed by a visible one.
 */
using System;
using Android.App;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>
    /// Tells the core when the app comes on screen or leaves it: while started, each resumed or
    /// paused activity publishes ApplicationVisibilityChanged on the event bus.
    /// </summary>
    public class ApplicationStateManager : Java.Lang.Object, SystemService, Android.App.Application.IActivityLifecycleCallbacks
    {
        private readonly EventBus _eventBus;
        /// <summary>
        /// Guards against registering twice, which would publish every change twice.
        /// </summary>
        private bool _started;

        public ApplicationStateManager(EventBus eventBus)
        {
            _eventBus = eventBus;
        }

        public void Start()
        {
            if (_started)
            {
                return;
            }

            ((Android.App.Application)Android.App.Application.Context).RegisterActivityLifecycleCallbacks(this);
            _started = true;
        }

        public void Stop()
        {
            if (!_started)
            {
                return;
            }

            ((Android.App.Application)Android.App.Application.Context).UnregisterActivityLifecycleCallbacks(this);
            _started = false;
        }

        public void OnActivityResumed(Activity activity)
        {
            Publish(true);
        }

        public void OnActivityPaused(Activity activity)
        {
            Publish(false);
        }

        private void Publish(bool isVisible)
        {
            try
            {
                // Bus errors are logged, not thrown, so a failing subscriber cannot raise an
                // exception inside Android's lifecycle callback.
                _eventBus.Publish(new ApplicationVisibilityChanged(isVisible));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
