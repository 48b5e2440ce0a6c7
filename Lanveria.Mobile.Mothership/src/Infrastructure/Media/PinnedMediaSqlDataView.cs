/*
 * GetByChannelId returns a new empty list for every channelId and never uses the connection passed
 * to the base constructor. Its catch branch would log and return null.
 */
using System;
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Media
{
    public class PinnedMediaSqlDataView : SqlDataViewBase, IPinnedMediaSqlDataView
    {
        public PinnedMediaSqlDataView(IDatabaseConnection connection) : base(connection)
        {
        }

        public List<PinnedMediaMessage> GetByChannelId(string channelId)
        {
            try
            {
                return new List<PinnedMediaMessage>();
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }
    }
}
