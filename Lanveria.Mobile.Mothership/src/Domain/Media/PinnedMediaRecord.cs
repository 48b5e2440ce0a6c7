/*
 * SQLite row for the PinnedMedia table. It mirrors PinnedMedia's five fields, and Id is the
 * auto-incremented primary key.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    [Table("PinnedMedia")]
    public class PinnedMediaRecord
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string MessageId { get; set; }
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public int SharedMediaId { get; set; }
    }
}
