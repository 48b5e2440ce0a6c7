/*
 * Declares a media tag store with lookup by title or int id, saving, and deletion by tag or by id.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public interface MediaTagRepository
    {
        List<MediaTag> GetAll();

        MediaTag Get(string title);

        MediaTag Get(int id);

        void Save(MediaTag tag);

        void Delete(MediaTag tag);

        void Delete(int mediaTagId);
    }
}
