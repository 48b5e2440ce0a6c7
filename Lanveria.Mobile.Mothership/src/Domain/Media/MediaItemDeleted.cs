/*
 * Message carrying only the id of a deleted shared media item, set at construction.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class MediaItemDeleted
    {
        public int SharedMediaId { get; set; }
        public MediaItemDeleted(int sharedMediaId)
        {
            this.SharedMediaId = sharedMediaId;
        }

    }
}
