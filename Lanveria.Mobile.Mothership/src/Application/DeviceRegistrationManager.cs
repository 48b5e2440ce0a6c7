/*
 * Sends a device token and its OS type to the server's device.register endpoint. The token and OS
 * type are encoded as a DeviceRegisterRequestMessage and posted with retry under the current API
 * token.
 */
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.PushNotifications;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Application
{
	public class DeviceRegistrationManager
	{
		private readonly EventBus _eventBus;
		private readonly AppConfigRepository _appConfigRepository;
		private readonly ApiClient _apiClient;
		private readonly SecurityContext _securityContext;

		public DeviceRegistrationManager(EventBus eventBus, AppConfigRepository appConfigRepository, ApiClient apiClient, SecurityContext securityContext)
		{
			_eventBus = eventBus;
			_appConfigRepository = appConfigRepository;
			_apiClient = apiClient;
			_securityContext = securityContext;
		}

		/// <summary>
		/// Returns the HTTP success flag. Any exception from encoding or from the retrying post is
		/// logged and turned into false, so a caller cannot tell a network failure from a server
		/// rejection.
		/// </summary>
		public async Task<bool> RegisterDevice(string devicetoken, DeviceOsType osType)
		{
			try
			{
				var newDeviceRegisterRequestMessage = new DeviceRegisterRequestMessage()
				{
					DeviceOs = (int)osType,
					DeviceToken = devicetoken
				};

				var requestData = newDeviceRegisterRequestMessage.EncodeMessage();

				// The OS type is sent as its integer enum value, set when the message is built
				// above.
				var response = await _apiClient.PostAsyncWithRetry(new System.Uri("https://api.vendor.example/api/device.register"), requestData, apiToken: _securityContext.ApiToken);

				return response.IsSuccessStatusCode;
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex, null);
			}

			return false;
		}
	}
}
