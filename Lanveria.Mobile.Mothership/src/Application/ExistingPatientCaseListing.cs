/*
 * Turns a case-search response into a listing holding its network id, server channel id, patient
 * name and opening time.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;

namespace Lanveria.Mobile.Mothership.Application
{
    public class ExistingPatientCaseListing
    {
        public ExistingPatientCaseListing(SearchExistingPatientCasesResponseMessage response)
        {
            NetworkId = response.NetworkId;
            ServerChannelId = response.ChannelId;
            PatientName = response.Name;
            // DateOpened arrives as milliseconds since the Unix epoch, so 86400000 becomes
            // 1970-01-02 00:00 UTC.
            DateOpened = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(response.DateOpened);
        }

        public string NetworkId { get; set; }
        public string ServerChannelId { get; set; }
        public string PatientName { get; set; }
        public DateTime DateOpened { get; set; }
    }
}
