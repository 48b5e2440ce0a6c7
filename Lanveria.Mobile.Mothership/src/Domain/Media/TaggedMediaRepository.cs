/*
 * Declares the link between shared media and tags; the two-int Delete identifies one link by media
 * id and tag id.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public interface TaggedMediaRepository
    {
        List<TaggedMedia> Get(int sharedMediaId);

        void Save(TaggedMedia taggedMedia);

        void Delete(TaggedMedia taggedMedia);

        void Delete(int sharedMediaId, int mediaTagId);

        void DeleteAllTagsForItem(int sharedMediaId);
    }
}
