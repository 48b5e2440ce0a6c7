using System;
using Lanveria.Mobile.Mothership;
using Lanveria.Mobile.Mothership.Infrastructure;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>
    /// Android gives a running app no limited stretch of background time to ask for, so a priority
    /// operation here only marks the work: it never runs out, and onTimeExpired is never called.
    /// </summary>
    public class PriorityOperationPlaceHolder : PlatformPriorityOperation
    {
        public string Identifier { get; } = ShortGuid.NewGuid();

        public void Begin(Action onTimeExpired = null)
        {
        }

        public void End()
        {
        }

        public TimeSpan TimeLeft()
        {
            return TimeSpan.MaxValue;
        }
    }
}
