/*
 * Returns the shared media items of one channel, looked up by channel id.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public interface ChannelMessageSharedMediaDataView
    {
        List<ChannelMessageSharedMedia> GetByChannelId(string channelId);
    }
}
