/*
 * JSON body posted to the pin endpoint by ChannelPinnedMediaMessage.Send. pin_id is the pinning
 * message's Id, and enc_data_key holds the media key encrypted under the caller's key.
 * enc_data_key_version is filled from MessageVersion.VersionForSending.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class PinMediaRequestMessage
    {

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }

        [JsonProperty("pin_id")]
        public string MessageId { get; set; }

        [JsonProperty("media_url")]
        public string ContentUrl { get; set; }

        [JsonProperty("thumb_url")]
        public string ThumbUrl { get; set; }

        [JsonProperty("media_type")]
        public string MimeType { get; set; }

        [JsonProperty("caption")]
        public string Title { get; set; }

        [JsonProperty("enc_data_key")]
        public string ContentEncryptionKey { get; set; }

        [JsonProperty("enc_data_key_version")]
        public string ContentEncryptionKeyVersion { get; set; }
    }
}
