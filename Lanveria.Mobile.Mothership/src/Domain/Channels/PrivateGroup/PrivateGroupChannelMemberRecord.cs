/*
 * One SQLite row per member of a channel. ChannelId ties the row to its channel, and UserId and
 * IsAdmin record the member.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    [Table("PrivateGroupChannelMember")]
    public class PrivateGroupChannelMemberRecord
    {
        public PrivateGroupChannelMemberRecord()
        {
        }

        public PrivateGroupChannelMemberRecord(string channelId, string userId, bool isAdmin)
        {
            ChannelId = channelId;
            UserId = userId;
            IsAdmin = isAdmin;
        }

        /// <summary>
        /// SQLite assigns this key on insert, so nothing stops duplicate ChannelId and UserId
        /// pairs.
        /// </summary>
        [PrimaryKey, AutoIncrement] public int Id { get; set; }

        public string ChannelId { get; set; }
        public string UserId { get; set; }
        public bool IsAdmin { get; set; }
    }
}
