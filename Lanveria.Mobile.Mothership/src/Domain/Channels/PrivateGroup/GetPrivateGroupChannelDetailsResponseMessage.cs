/*
 * Deserialization target for a private group details reply: Newtonsoft maps the "payload" object
 * onto Content, whose grp_name and topic keys fill GroupName and Topic.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class GetPrivateGroupChannelDetailsResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")] public GetPrivateGroupChannelDetailsResponseMessageContent Content { get; set; }

        public class GetPrivateGroupChannelDetailsResponseMessageContent
        {
            [JsonProperty("grp_name")]
            public string GroupName { get; set; }
            [JsonProperty("topic")]
            public string Topic { get; set; }
        }
    }
}
