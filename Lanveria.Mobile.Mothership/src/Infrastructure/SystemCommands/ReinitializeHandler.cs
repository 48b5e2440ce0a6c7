/*
 * Answers the "REINIT" system command by clearing the stored list of initialized networks and then
 * publishing a RestartAppCommand; the parameter is ignored.
 */
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.System;

namespace Lanveria.Mobile.Mothership.Infrastructure.SystemCommands
{
    public class ReinitializeHandler : SystemCommandHandler
    {
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;

        public ReinitializeHandler(EventBus eventBus, AppConfigRepository appConfigRepository)
        {
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
        }

        public string Command
        {
            get { return "REINIT"; }
        }
        
        public void Handle(string parameter)
        {
            // The store is cleared before the restart command goes out, so the saved list is
            // already empty when anything reacts to the restart.
            _appConfigRepository.SetInitializedNetworks("");
            _eventBus.Publish(new RestartAppCommand());
        }
    }
}
