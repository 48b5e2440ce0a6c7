/*
 * Domain copy of one channel's push notification registration: the server channel id and the token
 * registered for it. It can be built empty, from two strings, or from a
 * PushNotificationRegistrationRecord whose two fields are copied across.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.PushNotifications
{
    /// <summary>
    /// Object represents our local record of
    /// the device token(s) registered with each Channel
    /// </summary>
    public class PushNotificationRegistration
    {
        public PushNotificationRegistration() { }

        /// <summary>
        /// A null record throws here, because its fields are read without a check.
        /// </summary>
        public PushNotificationRegistration(PushNotificationRegistrationRecord record)
        {
            ServerChannelId = record.ServerChannelId;
            RegisteredToken = record.RegisteredToken;
        }
        public PushNotificationRegistration(string serverChannelId, string registeredToken)
        {
            ServerChannelId = serverChannelId;
            RegisteredToken = registeredToken;
        }

        public string ServerChannelId { get; set; }
        public string RegisteredToken { get; set; }
    }
}
