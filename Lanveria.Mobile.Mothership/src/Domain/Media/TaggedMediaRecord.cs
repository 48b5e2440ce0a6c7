/*
 * Row layout of the SQLite table "TaggedMedia", pairing a SharedMediaId with a MediaTagId under an
 * auto-incremented primary key.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    [Table("TaggedMedia")]
    public class TaggedMediaRecord
    {
        public TaggedMediaRecord()
        {
        }

        public TaggedMediaRecord(int id, int sharedMediaId, int mediaTagId)
        {
            Id = id;
            SharedMediaId = sharedMediaId;
            MediaTagId = mediaTagId;
        }
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SharedMediaId { get; set; }

        public int MediaTagId { get; set; }
    }
}
