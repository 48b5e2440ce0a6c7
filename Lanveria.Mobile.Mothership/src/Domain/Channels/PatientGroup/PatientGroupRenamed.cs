/*
 * A domain value for a renamed patient group, copied field by field from a decoded rename
 * response.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupRenamed
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string PatientName { get; set; }
        public string UpdatedByUserId { get; set; }
        public long UpdateTimeStamp { get; set; }

        /// <summary>
        /// UpdateTimeStamp is 0 when the server sent no timestamp. A null Content throws, and the
        /// exception is logged and then rethrown unchanged.
        /// </summary>
        public static PatientGroupRenamed FromResponse(PatientGroupRenameResponseMessage decodedMessage)
        {
            try
            {
                return new PatientGroupRenamed()
                {
                    ServerChannelId = decodedMessage.Content.ChannelId,
                    NetworkId = decodedMessage.Content.NetworkId,
                    PatientName = decodedMessage.Content.PatientName,
                    UpdatedByUserId = decodedMessage.Content.UpdateByUserId,
                    UpdateTimeStamp = decodedMessage.Content.UpdateTimeStamp
                };
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                throw;
            }
        }
    }
}
