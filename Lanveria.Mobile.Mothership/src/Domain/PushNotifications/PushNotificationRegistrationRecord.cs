using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.PushNotifications
{
    [Table("PushNotificationRegistration")]
    public class PushNotificationRegistrationRecord
    {
        public PushNotificationRegistrationRecord() { }
        public PushNotificationRegistrationRecord(string serverChannelId, string registeredToken)
        {
            ServerChannelId = serverChannelId;
            RegisteredToken = registeredToken;
        }

        /// <summary>
        /// The Channel Id that the device token is
        /// registered to receive notifications for
        /// </summary>
        [PrimaryKey]
        public string ServerChannelId { get; set; }

        /// <summary>
        /// The PushNotifications Token to be registered with the server.
        /// Unique per device. Not Nullable.
        /// </summary>
        public string RegisteredToken { get; set; }
    }
}
