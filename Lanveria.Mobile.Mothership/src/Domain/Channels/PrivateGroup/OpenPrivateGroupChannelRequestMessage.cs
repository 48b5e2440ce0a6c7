/*
 * Request body for opening a private group: the network id, member user ids, admin ids, group name
 * and purpose, plus a correlation id sent as client_id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class OpenPrivateGroupChannelRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("user_ids")]
        public List<string> UserIds { get; set; }

        [JsonProperty("admin_ids")]
        public List<string> AdminIds { get; set; }

        /// <summary>
        /// The open-group response content reads the same client_id key back into its own
        /// MessageCorrelationId.
        /// </summary>
        [JsonProperty("client_id")]
        public string MessageCorrelationId { get; set; }

        [JsonProperty("grp_name")]
        public string GroupName { get; set; }

        [JsonProperty("purpose")]
        public string Purpose { get; set; }
    }
}
