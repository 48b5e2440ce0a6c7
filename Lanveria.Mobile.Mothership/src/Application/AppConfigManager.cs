/*
 * Writes fixed configuration defaults into the repository when the service starts, and exposes
 * that repository to other code. Start returns early once Started is set, and otherwise marks the
 * service started before calling ConfigureDefaults.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Application
{
    public class AppConfigManager : SystemServiceBase
    {
        private readonly AppConfigRepository _appConfigRepository;
        private string environment = "api";

        public AppConfigManager(AppConfigRepository appConfigRepository)
        {
            _appConfigRepository = appConfigRepository;
        }

        public AppConfigRepository Repository => _appConfigRepository;

        public override void Start()
        {
            try
            {
                if (Started) return;
                // Started is set before the defaults are written, so a later Start call skips them
                // even if writing failed and was logged.
                Started = true;
                ConfigureDefaults();
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// All three setters share one try block, so if one throws, the setters after it are
        /// skipped and the exception is only logged.
        /// </summary>
        private void ConfigureDefaults()
        {
            try
            {
                _appConfigRepository.SetGcmSenderId("YOUR_GCM_SENDER_ID");
                _appConfigRepository.SetMessageRetryLimit(10);
                _appConfigRepository.SetApiVersion("1.0");
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
