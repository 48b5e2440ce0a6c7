/*
 * Declares push registration storage with saving, listing, and lookup of one registration by
 * channel id.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.PushNotifications
{
    public interface PushNotificationRegistrationRepository
    {
        void Save(PushNotificationRegistration registration);

        PushNotificationRegistration Get(string channelId);

        List<PushNotificationRegistration> GetAll();
    }
}
