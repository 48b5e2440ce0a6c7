/*
 * Stores, for each PubNub channel name, the last time token retrieved, in the database behind the
 * inherited connection. Each method holds the inherited _syncroot lock around its single database
 * call, so calls that share that lock run one at a time. Any exception is logged and swallowed: a
 * failed save or delete does nothing further, and a failed Get returns null.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public class PubNubChannelTimeTokenSqlRepository : SqlRepositoryBase<PubNubChannelTimeTokeRecord>, PubNubChannelTimeTokenRepository
    {
        public PubNubChannelTimeTokenSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        public void SaveOrUpdate(string channelName, long timeToken)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.InsertOrReplace(new PubNubChannelTimeTokeRecord
                    {
                        ChannelName = channelName,
                        LastRetrievalTimeToken = timeToken
                    });
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public PubNubChannelTimeTokeRecord Get(string channel)
        {
            try
            {
                lock (_syncroot)
                {
                    // The channel name is passed to Find as the key to look up.
                    return _connection.Find<PubNubChannelTimeTokeRecord>(channel);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public void Delete(string channelName)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Delete<PubNubChannelTimeTokeRecord>(channelName);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
