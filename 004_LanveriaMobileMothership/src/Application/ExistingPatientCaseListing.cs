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
            DateOpened = new DateTime(TimeSpan.FromMilliseconds(response.DateOpened).Ticks);
        }

        public string NetworkId { get; set; }
        public string ServerChannelId { get; set; }
        public string PatientName { get; set; }
        public DateTime DateOpened { get; set; }
    }
}
