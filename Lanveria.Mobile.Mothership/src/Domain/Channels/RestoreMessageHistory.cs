/*
 * Event built from a RestoreMessageHistoryResponseMessage, holding the network id, user id and
 * server channel ids taken from that response's payload.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    /// <summary>
    /// Event arises when try to login again process starts
    /// </summary>
    public class RestoreMessageHistory
    {
        public List<string> ServerChannelIds { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// Reads everything through the response's payload, so it throws when Content is null. The
        /// channel id list is the same list object as the response's, not a copy.
        /// </summary>
        public static RestoreMessageHistory FromResponse(RestoreMessageHistoryResponseMessage decodedMessage)
        {
            return new RestoreMessageHistory()
            {
                NetworkId = decodedMessage.NetworkId,
                UserId = decodedMessage.Content.UserId,
                ServerChannelIds = decodedMessage.Content.ChannelIds
            };
        }
    }
}
