/*
 * Provides the base start/stop lifecycle for system services. Start sets the protected Started
 * flag once and returns early on later calls, and Stop clears it. Subclasses override both methods
 * and check or set Started themselves.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Application
{
    public class SystemServiceBase : SystemService
    {
        protected bool Started;

        public virtual void Start()
        {
            try
            {
                if (Started)
                {
                    return;
                }
                
                Started = true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public virtual void Stop()
        {
            try
            {
                Started = false;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
