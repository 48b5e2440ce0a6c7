/*
 * Version 1 history request: a list of channels, each sent as channel_id with a ts timetoken held
 * as a long, like ActiveCommunicationChannel.TimeToken.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.History.V1
{
    public class ChannelHistoryRequest
    {
        [JsonProperty("channel_ids")]
        public List<Channel> ChannelIds { get; set; }

        public class Channel
        {
            [JsonProperty("channel_id")]
            public string ServerChannelId { get; set; }

            [JsonProperty("ts")]
            public long TimeToken { get; set; }
        }
    }
}
