/*
 * Answers the "ENABLENOTIFICATIONS" system command by publishing a new EnableNotificationsCommand
 * on the event bus each time Handle runs. The parameter is ignored, and the handler holds no state
 * besides the bus.
 */
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.System;

namespace Lanveria.Mobile.Mothership.Infrastructure.SystemCommands
{
    public class EnableNotificationsHandler : SystemCommandHandler
    {
        private readonly EventBus _eventBus;

        public EnableNotificationsHandler(EventBus eventBus)
        {
            _eventBus = eventBus;
        }

        public string Command
        {
            get { return "ENABLENOTIFICATIONS"; }
        }
        
        public void Handle(string parameter)
        {
            _eventBus.Publish(new EnableNotificationsCommand());
        }
    }
}
