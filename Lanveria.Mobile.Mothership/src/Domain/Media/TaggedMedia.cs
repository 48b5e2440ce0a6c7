/*
 * Links a shared media item to a media tag by their integer ids. It can be built from raw ids or
 * from a TaggedMediaRecord by copying the record's three values.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class TaggedMedia
    {
        /// <summary>
        /// Leaves Id at its default of 0; only the other constructors set it.
        /// </summary>
        public TaggedMedia(int sharedMediaId, int mediaTagId)
        {
            SharedMediaId = sharedMediaId;
            MediaTagId = mediaTagId;
        }

        public TaggedMedia(int id, int sharedMediaId, int mediaTagId)
        {
            Id = id;
            SharedMediaId = sharedMediaId;
            MediaTagId = mediaTagId;
        }

        public TaggedMedia(TaggedMediaRecord record)
        {
            Id = record.Id;
            SharedMediaId = record.SharedMediaId;
            MediaTagId = record.MediaTagId;
        }

        public int Id { get; set; }

        public int SharedMediaId { get; set; }

        public int MediaTagId { get; set; }
    }
}
