/*
 * Server reply to a network-wide pin query, with the same JSON shape as
 * GetPinnedMessagesForChannelResponseMessage. Its nested types are separate classes, so items from
 * the two replies cannot stand in for each other.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class GetPinnedMessagesResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public GetPinnedMessagesResponseMessageContent Content { get; set; }

        public class GetPinnedMessagesResponseMessageContent
        {
            [JsonProperty("networkId")]
            public string NetworkId { get; set; }

            /// <summary>
            /// Null when pins is absent from the reply.
            /// </summary>
            [JsonProperty("pins")]
            public PinnedItemResponseMessageContent[] PinnedItems { get; set; }

            /// <summary>
            /// Each item carries its own cnl_id, which is the only per-item link to a channel.
            /// </summary>
            public class PinnedItemResponseMessageContent
            {
                [JsonProperty("cnl_id")]
                public string ServerChannelId { get; set; }

                [JsonProperty("pin_id")]
                public string MessageId { get; set; }

                [JsonProperty("pinned_by")]
                public string PinnedByUserId { get; set; }

                [JsonProperty("media_url")]
                public string ContentUrl { get; set; }

                [JsonProperty("thumb_url")]
                public string ThumbUrl { get; set; }

                [JsonProperty("enc_data_key")]
                public string EncryptionKey { get; set; }

                [JsonProperty("enc_data_key_version")]
                public string EncryptionKeyVersion { get; set; }

                [JsonProperty("media_type")]
                public string MimeType { get; set; }

                [JsonProperty("caption")]
                public string Title { get; set; }
            }
        }
    }
}
