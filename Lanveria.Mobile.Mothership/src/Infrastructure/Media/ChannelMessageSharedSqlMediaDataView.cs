/*
 * For one channel, reads the shared media attached to its channel media messages. Each SharedMedia
 * row is joined to the message that carries it, and the pairs come back as
 * ChannelMessageSharedMedia objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using LogManager = Lanveria.Mobile.Mothership.Infrastructure.Logging.LogManager;

namespace Lanveria.Mobile.Mothership.Infrastructure.Media
{
    public class ChannelMessageSharedSqlMediaDataView : SqlDataViewBase, ChannelMessageSharedMediaDataView
    {
        public List<ChannelMessageSharedMedia> GetByChannelId(string channelId)
        {
            try
            {
                // Messages with IsDeleted 0 or NULL count as live. A media row linked to several
                // live messages appears once per message, ordered by TimeReceived, and the ? is
                // bound to channelId.
                var statement = "SELECT " +
                    "ChannelMediaMessage.Id ChannelMessageId, " +
                    "SharedMedia.Id SharedMediaId, " +
                    "SharedMedia.MimeType, " +
                    "SharedMedia.Filename " +
                    "FROM SharedMedia " +
                    "JOIN ChannelMediaMessage ON SharedMedia.Id = ChannelMediaMessage.SharedMediaId " +
                    "WHERE ChannelMediaMessage.ChannelId = ? " +
                    "AND (ChannelMediaMessage.IsDeleted = 0 OR ChannelMediaMessage.IsDeleted IS NULL) " +
                    "ORDER BY TimeReceived";

                return _connection.Query<ChannelMessageSharedMedia>(statement, channelId).ToList();
            }
            catch (Exception ex)
            {
                // On any failure the error is logged, and null rather than an empty list is
                // returned, so callers must check for null.
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        public ChannelMessageSharedSqlMediaDataView(IDatabaseConnection connection) : base(connection)
        {
        }
    }
}
