/*
 * Stores text messages in SQLite, converting between ChannelTextMessage objects and
 * ChannelTextMessageRecord rows. The connection and lock come from SqlRepositoryBase, and every
 * method here does its work under that lock. Reads and deletes log failures and return null or
 * nothing, while Save logs and rethrows so the caller sees the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels {
    public class ChannelTextMessageSqlRepository : SqlRepositoryBase<ChannelTextMessageRecord>, ChannelTextMessageRepository {
        
        public ChannelTextMessageSqlRepository(IDatabaseConnection connection) : base(connection) {
           

        }

        public ChannelTextMessage Get(string messageId) {
            try {
                lock (_syncroot) {
                    // Find gives the first row with this Id or null; a found row is copied field
                    // by field into a new domain object.
                    var record = _connection.Find<ChannelTextMessageRecord>(n => n.Id == messageId);
                    if (record != null) {
                        return new ChannelTextMessage(record.Id, record.ChannelId, record.ServerChannelId,
                            record.SenderUserId, record.Content, record.TimeSent, record.TimeReceived, record.State,
                            record.IsDeleted, record.FormattedContent, record.ReplyToId, record.IsMentioned);
                    }

                    return null;
                }
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                return null;
            }
        }

        public void Save(ChannelTextMessage channelMessage) {
            try {
                lock (_syncroot) {
                    // A null or empty Id is rejected before any query; the ArgumentException is
                    // caught below, logged and rethrown.
                    if (string.IsNullOrEmpty(channelMessage.Id)) {
                        throw new ArgumentException("Cannot save channel with null Id");
                    }
                    // The existence check makes saving an upsert: saving Id "m1" twice inserts on
                    // the first call and updates that row on the second.
                    var isnew = (_connection.Find<ChannelTextMessageRecord>(n => n.Id == channelMessage.Id) == null);
                    // The record constructor takes State third and as text, unlike the domain
                    // constructor, where State follows TimeReceived, so arguments here follow the
                    // record's order.
                    var record = new ChannelTextMessageRecord(channelMessage.Id, channelMessage.ChannelId, channelMessage.State.ToString(), channelMessage.ServerChannelId, channelMessage.SenderUserId, channelMessage.Content, channelMessage.TimeSent, channelMessage.TimeReceived, channelMessage.IsDeleted, channelMessage.FormattedContent, channelMessage.ReplyToId, channelMessage.IsMentioned);

                    if (isnew) {
                        _connection.Insert(record);
                    }
                    else {
                        _connection.Update(record);
                    }
                }
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                throw;
            }
        }

        public List<ChannelTextMessage> GetUnsent(string channelId) {
            try {
                lock (_syncroot) {
                    // Save writes State as State.ToString(), so this filter keeps rows whose text
                    // is the name Unsent. The first ToList runs the filtered query in the database
                    // before the rows are mapped to domain objects in memory.
                    return _connection.Table<ChannelTextMessageRecord>().Where(n => n.ChannelId == channelId && n.State == nameof(ChannelMessageState.Unsent)).ToList().Select(c => new ChannelTextMessage(c.Id, c.ChannelId, c.ServerChannelId, c.SenderUserId, c.Content, c.TimeSent, c.TimeReceived, c.State, c.IsDeleted, c.FormattedContent, c.ReplyToId, c.IsMentioned)).ToList();
                }
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                return null;
            }
        }

        public void RemoveMessagesForChannel(string channelId) {
            try {
                lock (_syncroot) {
                    // The raw SQL names the table ChannelTextMessage directly; errors are logged
                    // and swallowed, so a failed delete is silent to the caller.
                    _connection.Execute("DELETE FROM ChannelTextMessage Where ChannelId = ?", channelId);
                }
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
            }
        }
    }
}
