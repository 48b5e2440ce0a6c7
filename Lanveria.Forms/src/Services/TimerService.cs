namespace Lanveria.Forms.Services
{
    using System;
    using System.Timers;

    /// <summary>
    /// A repeating poll tick that runs while the timer is enabled.
    /// </summary>
    public static class TimerService
    {
        private static Timer AppTimer;

        public static bool AppPoll;

        /// <summary>
        /// Sets the timer. Interpolling for application events
        /// </summary>
        public static void SetTimer()
        {
            // Create a timer with a five second interval.
            AppTimer = new System.Timers.Timer(5000);

            // Hook up the Elapsed event for the timer. 
            AppTimer.Elapsed += OnTimedEvent;
            // Repeats every 5000 ms. Elapsed is raised on a thread-pool thread, so subscribers
            // must marshal any UI work.
            AppTimer.AutoReset = true;

            // Start the timer
            AppTimer.Enabled = true;

            // AppPoll starts true and flips on each tick: false at 5 s, true at 10 s, and so on.
            AppPoll = true;
        }

        public static void ResumeTimer()
        {
            // Resuming before any SetTimer creates and starts the timer.
            if (AppTimer.IsNull())
            {
                SetTimer();
                return;
            }

            if (!AppTimer.Enabled)
            {
                AppTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        public static void StopTimer()
        {
            // Stop only disables the timer. ResumeTimer re-enables the same instance.
            AppTimer?.Stop();
        }

        public delegate void TimerPoll();

        public static event TimerPoll TimerPollEvent;

        private static void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Flipped before subscribers run, so they see the new value.
            AppPoll = !AppPoll;

            if (TimerPollEvent.IsNotNull())
            {
                // Keeps exceptions off the timer thread. A throwing subscriber stops the ones
                // after it for this tick.
                try
                {
                    TimerPollEvent();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error on Timer Event "+ ex.Message);
                }
            }
        }
    }
}
