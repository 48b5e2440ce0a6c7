/*
 * A domain value for an updated patient group, built from a decoded detail-update response.
 */
using System;
using System.Linq;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupDetailUpdated
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string PatientIdentifiers { get; set; }
        public string CaseDetails { get; set; }
        public string UpdatedByUserId { get; set; }
        public long UpdateTimeStamp { get; set; }
        public string HL7Data { get; set; }

        /// <summary>
        /// Detail is split on '|'. A single segment fills both PatientIdentifiers and CaseDetails;
        /// otherwise the first two segments go to them and any further segments are dropped. For
        /// example, "A|B" gives A and B, "A" gives A twice, "A|B|C" gives A and B, and an empty
        /// string gives two empty strings. A null Detail or Content throws.
        /// </summary>
        public static PatientGroupDetailUpdated FromResponse(PatientGroupUpdateDetailResponseMessage decodedMessage)
        {
            try
            {
                var detail = new PatientGroupDetailUpdated()
                {
                    ServerChannelId = decodedMessage.Content.ChannelId,
                    NetworkId = decodedMessage.Content.NetworkId,
                    UpdatedByUserId = decodedMessage.Content.UpdateByUserId,
                    UpdateTimeStamp = decodedMessage.Content.UpdateTimeStamp,
                    HL7Data = decodedMessage.Content.HL7Data

                };

                var split = decodedMessage.Content.Detail.Split('|');

                if (split.Count() == 1)
                {
                    detail.PatientIdentifiers = split[0];
                    detail.CaseDetails = split[0];
                }
                else
                {
                    detail.PatientIdentifiers = split[0];
                    detail.CaseDetails = split[1];
                }

                return detail;
            }
            catch (Exception ex)
            {
                // Logs and then rethrows with a bare throw, so the caller still sees the original
                // exception and stack trace.
                LogManager.Error(ex.Message, ex);
                throw;
            }
        }
    }
}
