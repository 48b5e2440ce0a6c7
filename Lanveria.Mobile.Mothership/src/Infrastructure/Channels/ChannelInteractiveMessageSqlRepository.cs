/*
 * Keeps interactive channel messages in a local SQL table, converting between rows and domain
 * messages by Id. Each method works under the _syncroot lock. Get and RemoveMessagesForChannel log
 * and swallow failures, while Save logs and rethrows them. Unlike the contact-sharing repository,
 * Content is stored as given with no JSON step, and there is no query for unsent messages.
 */
using System;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{public class ChannelInteractiveMessageSqlRepository:SqlRepositoryBase<ChannelInteractiveMessageRecord>,ChannelInteractiveMessageRepository    {

        public ChannelInteractiveMessageSqlRepository(IDatabaseConnection connection)
            : base(connection) {
        }
        #region Methods
        /// <summary>
        /// Returns null both when no row has the Id and when the lookup throws, since the catch
        /// logs the error and also returns null.
        /// </summary>
        public ChannelInteractiveMessage Get(string messageId) {
            try {
                lock (_syncroot) {
                    var record = _connection.Find<ChannelInteractiveMessageRecord>(n => n.Id == messageId);
                    if (record != null) {
                        return new ChannelInteractiveMessage(
                            record.Id,
                            record.ChannelId,
                            record.ServerChannelId,
                            record.SenderUserId,
                            record.Content,
                            record.TimeSent,
                            record.TimeReceived,
                            record.State,
                            record.IsDeleted
                        );
                    }
                    return null;
                }
            }
            catch(Exception ex) {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// Upsert keyed on Id; a null or empty Id throws an ArgumentException, which the catch logs
        /// and rethrows.
        /// </summary>
        public void Save(ChannelInteractiveMessage channelMessage) {
            try {
                lock (_syncroot) {
                    if (string.IsNullOrEmpty(channelMessage.Id)) {
                        throw new ArgumentException("Cannot save channel with null Id");
                    }
                    // True when the lookup finds nothing, so a new Id is inserted and a known one
                    // updated; the lookup and the write share one hold of the lock.
                    var existing = _connection.Find<ChannelInteractiveMessageRecord>(n => n.Id == channelMessage.Id) == null;
                    // Content is copied straight into the record, and State is stored as its
                    // ToString text.
                    var record = new ChannelInteractiveMessageRecord(
                        channelMessage.Id,
                        channelMessage.ChannelId,
                        channelMessage.State.ToString(),
                        channelMessage.ServerChannelId,
                        channelMessage.SenderUserId,
                        channelMessage.Content,
                        channelMessage.TimeSent,
                        channelMessage.TimeReceived,
                        channelMessage.IsDeleted
                    );

                    if (existing) {
                        _connection.Insert(record);
                    }
                    else {
                        _connection.Update(record);
                    }
                }
            }
            catch(Exception ex) {
                LogManager.Error(ex.Message, ex);
                throw;
            }
        }
        /// <summary>
        /// Removes all rows of the given channel with one parameterised DELETE; any error is only
        /// logged, so the caller sees no failure.
        /// </summary>
        public void RemoveMessagesForChannel(string channelId) {
            try {
                lock (_syncroot) {
                    _connection.Execute("DELETE FROM ChannelInteractiveMessage Where ChannelId = ?", channelId);
                }
            }
            catch(Exception ex) {
                LogManager.Error(ex.Message, ex);
            }
        }

        #endregion
    }
}
