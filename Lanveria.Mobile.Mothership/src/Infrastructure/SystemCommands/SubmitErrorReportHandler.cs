/*
 * Answers the "SER" system command by publishing a SendErrorReportCommand on the event bus. The
 * parameter is ignored, and the handler holds no state besides the bus.
 */
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.System;

namespace Lanveria.Mobile.Mothership.Infrastructure.SystemCommands
{
    public class SubmitErrorReportHandler : SystemCommandHandler
    {
        private readonly EventBus _eventBus;

        public SubmitErrorReportHandler(EventBus eventBus)
        {
            _eventBus = eventBus;
        }

        public string Command
        {
            get { return "SER"; }
        }
        
        public void Handle(string parameter)
        {
            _eventBus.Publish(new SendErrorReportCommand());
        }
    }
}
