/*
 * Firebase messaging service that turns data messages into badge updates and local notifications.
 * A message without a cid entry is ignored. Otherwise the badge count is parsed and applied to the
 * app icon. A notification is shown when the app is hidden, or when it is visible and the
 * message's channel is known, not muted and not the channel on screen. Exceptions are logged and
 * not rethrown.
 */
using Android.App;
using Android.Content;
using Firebase.Messaging;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using AndroidApp = Android.App.Application;
using AndroidSpecific = Lanveria.Forms.Droid.Services;
using PushNotificationManager = Lanveria.Mobile.Mothership.Application.PushNotificationManager;
using MyAppIoc = Lanveria.Mobile.Mothership.Application.Ioc;
using System.Linq;
using Lanveria.Mobile.Mothership.Application;
using XamarinShortcutBadger;
using Lanveria.Mobile.ViewManagement;

namespace Lanveria.Forms.Droid.Services
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class LanveriaGcmListenerService : FirebaseMessagingService
	{
		// Static counter, reset to zero by ClearBadgeNumber.
		public static int Count = 0;
		public override void OnMessageReceived(RemoteMessage message)
		{
			try
			{
				// Priority handed to the local notification; both display paths leave it at 2.
				int priority = 2;
				int badge = 0;
				bool displayNotification = false;
				LogManager.Debug("LanveriaGcmListenerService.OnMessageReceived");
				// Messages without cid stop here, before any badge change.
				if (!message.Data.ContainsKey("cid")) return;
				string channelId = message.Data["cid"];
				if (channelId == null) return;
				string badgeNum = message.Data["badge"];
				try
				{
					// Convert.ToInt32 gives 0 for a null string and throws on non-numeric text,
					// which the catch turns into 0. For example, "5" gives 5 and "abc" gives 0.
					badge = Convert.ToInt32(badgeNum);
				}
				catch (Exception)
				{
					LogManager.Debug("Unable to convert badgecount to interger : " + badgeNum);
					badge = 0;
				}
				string androidChannelId = message.Data["android_channel_id"];
				var content = message.Data["content"];
				var action = message.Data["action"];
				var title = message.Data["title"];
				var sound = message.Data["sound"];
				LogManager.Debug($"LanveriaGcmListenerService.OnMessageReceived channel:{channelId} badgecount:{badge} title:{title} content:{content}");
				// While the app is visible, a notification needs a known, unmuted channel that is
				// not currently on screen.
				if (ApplicationViewState.IsApplicationVisible)
				{
					ChannelMenuManager menuManager = MyAppIoc.Get<ChannelMenuManager>();
					ChannelMenuChannelModel channel = menuManager.Channels.FirstOrDefault(n => n.ServerChannelId == channelId);
					if (channel != null && !channel.IsMuted && App.ChannelIdCurrentlyVisible != channel.ChannelId)
					{
						displayNotification = true;
						priority = 2;
					}
				}
				else
				{
					displayNotification = true;
				}
				// The badge is applied whether or not a notification follows.
				ShortcutBadger.ApplyCount(this, badge);
				LogManager.Debug($"LanveriaGcmListenerService.OnMessageReceived Display notification:{displayNotification}");
				if (displayNotification)
				{
					ShowNotification(channelId, title, content, sound, action, priority);
				}
			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e);
			}
		}

		// Static, and uses the application context, so it can run without a service instance.
		public static void ClearBadgeNumber()
		{
			Count = 0;
			ShortcutBadger.RemoveCount(AndroidApp.Context);
		}
		// Failures while posting are logged rather than thrown, so the caller carries on.
		public void ShowNotification(string channelId, string heading, string message,
			string sound = "", string action = "", int priority = 0)
		{
			try
			{
				LocalNotificationManager notificationMgr = new LocalNotificationManager();
				notificationMgr.ShowLocalNotification(AndroidApp.Context, heading, message, channelId, sound, action, priority);

			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e);
			}
		}
	}
}
