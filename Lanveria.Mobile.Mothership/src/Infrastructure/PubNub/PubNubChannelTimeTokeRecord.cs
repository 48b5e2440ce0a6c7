/*
 * A SQLite row, keyed by channel name, that stores the last time token for which history was
 * retrieved on that channel.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    [Table("PubNubChannelTimeToken")]
    public class PubNubChannelTimeTokeRecord
    {
        [PrimaryKey]
        public string ChannelName { get; set; }

        public long LastRetrievalTimeToken { get; set; }
    }
}
