/*
 * Declares shared media storage: lookup by int id, channel or content url, saving and deletion by
 * id, gallery listings filtered or not, plus the recycle and locally cached file queries.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public interface SharedMediaRepository
    {
        SharedMedia Get(int id);
        List<SharedMedia> GetByChannelId(string channelId);
        SharedMedia GetByContentUrl(string imageUrl);
        void Save(SharedMedia sharedMedia);
        List<SharedMedia> GetGalleryImagesByFilter(string filter);
        List<SharedMedia> GetAllGalleryImages();
        List<SharedMedia> GetAllGalleryImagesDesc();
        List<SharedMedia> GetMediaToRecycle();
        void Delete(int sharedMediaId);

        List<SharedMedia> GetAllWithLocallyCachedFiles();
    }
}
