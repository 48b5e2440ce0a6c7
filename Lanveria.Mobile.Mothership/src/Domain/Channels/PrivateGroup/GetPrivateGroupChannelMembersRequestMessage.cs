/*
 * Request body asking for a private group's members, sending the server channel id under the key
 * cnl_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class GetPrivateGroupChannelMembersRequestMessage
    {
        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
    }
}
