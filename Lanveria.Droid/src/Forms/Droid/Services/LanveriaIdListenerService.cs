/*
 * Firebase instance-ID service that re-registers the device push token when Firebase refreshes it.
 * It waits until the app's database is open, then compares the new token with the last registered
 * one. Only a non-empty, changed token is registered, with a firebase- prefix, through
 * PushNotificationManager.
 */
using System;
using Android.App;
using Firebase.Iid;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using MyAppIoc = Lanveria.Mobile.Mothership.Application.Ioc;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application;

namespace Lanveria.Forms.Droid.Services
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	class LanveriaIdListenerService : FirebaseInstanceIdService
	{
		//Called when refresh for token from Google
		public async override void OnTokenRefresh()
		{
			// Because the method is async void, Firebase's call returns at the first await, and
			// later exceptions surface only in this catch.
			try
			{
				LogManager.Debug("Token has been refreshed by google");

				// Polls every 200 ms until the IoC layer reports the database open, with no time
				// limit.
				while (!MyAppIoc.DBOpen)
				{
					await Task.Delay(200);
				}
				var configRepository = MyAppIoc.Get<AppConfigRepository>();
				if (configRepository != null)
				{
					var deviceToken = FirebaseInstanceId.Instance.Token;
					LogManager.Debug("Refreshed token received");
					// An empty token is dropped before any repository read or registration.
					if (string.IsNullOrEmpty(deviceToken)) return;

					var currentDeviceToken = configRepository.GetLastRegisteredDeviceToken();
					// An unchanged token causes no new registration.
					if (deviceToken != currentDeviceToken)
					{
						// The registered value carries a prefix; for example, token abc is sent as
						// firebase-abc.
						var deviceTokenMyApp = "firebase-" + deviceToken;
						var notificationManager = MyAppIoc.Get<PushNotificationManager>();
						await notificationManager.RegisterSessionToken(deviceTokenMyApp, DeviceOsType.Android, false);
					}
				}
			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e);
			}
		}
	}
}
