/*
 * Stores the device push token and OS type in app configuration and registers the token with the
 * server through DeviceRegistrationManager, resolved from Ioc at call time. The last token the
 * server accepted is kept, so an unchanged token is not registered again unless forced.
 */
using Lanveria.Mobile.Mothership.Domain.Config;
using System;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Application
{
    public class PushNotificationManager : SystemServiceBase
    {
        private readonly AppConfigRepository _appConfigRepository;

        public PushNotificationManager(AppConfigRepository appConfigRepository)
        {
            _appConfigRepository = appConfigRepository;
        }

        /// <summary>
        /// Token and OS type are stored even when no registration follows. The last registered
        /// token is updated only on success, so a failed attempt is retried on the next call with
        /// the same token.
        /// </summary>
        public async Task RegisterSessionToken( string token , DeviceOsType osType, bool force = false)
        {
            try
            {
                _appConfigRepository.SetDevicePushToken( token );
                _appConfigRepository.SetDeviceOsType( osType.ToString() );

                if ( _appConfigRepository.GetLastRegisteredDeviceToken() != token || force == true )
                {
                    if( await RegisterDeviceOnServer( token, osType ))
                    {
                        _appConfigRepository.SetLastRegisteredDeviceToken( token );
                    }
                }
            }
            catch(Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

		public async Task<bool> RegisterDeviceOnServer(string token, DeviceOsType osType)
		{
			return await Ioc.Get<DeviceRegistrationManager>().RegisterDevice(token, osType);
		}
	}
}
