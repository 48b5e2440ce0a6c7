/*
 * Version 2 history request: channel ids are grouped by kind under short keys (p, pm, pg, pt, u,
 * s) inside channel_ids.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.History.V2
{
    public class ChannelHistoryRequest
    {
        [JsonProperty("channel_ids")]
        public ChannelList ChannelIds { get; set; } = new ChannelList();

        public class ChannelList
        {
            /// <summary>
            /// Each group is a list of string lists; the inner lists are passed to the server as
            /// given.
            /// </summary>
            [JsonProperty("p")]
            public List<List<string>> PublicGroups { get; set; } = new List<List<string>>();

            [JsonProperty("pm")]
            public List<List<string>> PrivateMessages { get; set; } = new List<List<string>>();

            [JsonProperty("pg")]
            public List<List<string>> PrivateGroups { get; set; } = new List<List<string>>();

            [JsonProperty("pt")]
            public List<List<string>> PatientGroups { get; set; } = new List<List<string>>();

            [JsonProperty("u")]
            public List<List<string>> UserChannels { get; set; } = new List<List<string>>();

            [JsonProperty("s")]
            public List<List<string>> ServerChannels { get; set; } = new List<List<string>>();
        }
    }
}
