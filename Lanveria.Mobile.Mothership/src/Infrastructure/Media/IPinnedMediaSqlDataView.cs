/*
 * Internal query that returns pinned media messages for a given channel id string.
 */
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.Media;

namespace Lanveria.Mobile.Mothership.Infrastructure.Media
{
    interface IPinnedMediaSqlDataView
    {
        List<PinnedMediaMessage> GetByChannelId(string channelIds);
    }
}
