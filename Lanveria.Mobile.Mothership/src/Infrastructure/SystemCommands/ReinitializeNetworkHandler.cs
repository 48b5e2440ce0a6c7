/*
 * Answers the "REINITNET" system command by removing the network named by the parameter from the
 * stored list of initialized networks and then publishing a RestartAppCommand.
 */
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.System;

namespace Lanveria.Mobile.Mothership.Infrastructure.SystemCommands
{
    public class ReinitializeNetworkHandler : SystemCommandHandler
    {
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;

        public ReinitializeNetworkHandler(EventBus eventBus, AppConfigRepository appConfigRepository)
        {
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
        }

        public string Command
        {
            get { return "REINITNET"; }
        }
        
        public void Handle(string parameter)
        {
            // The list is separated by semicolons, and empty entries are dropped. Every exact,
            // case-sensitive match is removed; for example, "a;b;;b;c" with parameter "b" is saved
            // back as "a;c". If nothing matches, the list is still rewritten and the app still
            // restarts.
            List<string> arrNetworks = _appConfigRepository.GetInitializedNetworks().Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            arrNetworks.RemoveAll(n => n == parameter);

            _appConfigRepository.SetInitializedNetworks(string.Join(";", arrNetworks));
            _eventBus.Publish(new RestartAppCommand());
        }
    }
}
