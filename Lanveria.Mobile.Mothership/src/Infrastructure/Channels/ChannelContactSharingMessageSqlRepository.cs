/*
 * Stores contact-sharing channel messages in a local SQL table and turns rows back into domain
 * messages. Every method holds the _syncroot lock while it uses the connection, so calls on one
 * repository instance run one at a time. Reads and deletes log failures and return null or
 * nothing, while Save logs and rethrows, so only write failures reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{public class ChannelContactSharingMessageSqlRepository:SqlRepositoryBase<ChannelContactSharingMessageRecord>,ChannelContactSharingMessageRepository    {

        public ChannelContactSharingMessageSqlRepository(IDatabaseConnection connection)
            : base(connection) {
        }
        #region Methods
        /// <summary>
        /// Looks up one row by its Id and copies its columns into a new domain message; the stored
        /// Content text and State string are passed to the constructor as they are.
        /// </summary>
        public ChannelContactSharingMessage Get(string messageId) {
            try {
                lock (_syncroot) {
                    var record = _connection.Find<ChannelContactSharingMessageRecord>(n => n.Id == messageId);
                    if (record != null) {
                        return new ChannelContactSharingMessage(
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
                // Failures are logged and reported as null, so a caller cannot tell a database
                // error from a missing message.
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// Inserts or updates by Id: the lookup and the write run under the same lock, so no other
        /// call on this instance can add the same Id between them.
        /// </summary>
        public void Save(ChannelContactSharingMessage channelMessage) {
            try {
                lock (_syncroot) {
                    // This throw is inside the try, so the catch below logs the exception and then
                    // rethrows it.
                    if (string.IsNullOrEmpty(channelMessage.Id)) {
                        throw new ArgumentException("Cannot save channel with null Id");
                    }
                    // True when no row with this Id is found, which sends the record to Insert
                    // below; a found row leads to Update.
                    var existing = _connection.Find<ChannelContactSharingMessageRecord>(n => n.Id == channelMessage.Id) == null;
                    // Content is stored as JSON text, so the record column holds a string whatever
                    // shape the domain content has.
                    var content = JsonConvert.SerializeObject(channelMessage.Content);
                    // State is written as its ToString text, which is the form GetUnsent compares
                    // against.
                    var record = new ChannelContactSharingMessageRecord(
                        channelMessage.Id,
                        channelMessage.ChannelId,
                        channelMessage.State.ToString(),
                        channelMessage.ServerChannelId,
                        channelMessage.SenderUserId,
                        content,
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
        public List<ChannelContactSharingMessage> GetUnsent(string channelId) {
            try {
                lock (_syncroot) {
                    // Matches rows of the channel whose State text equals the name Unsent; the
                    // first ToList runs the query, so the domain messages are built in memory
                    // rather than by the query provider.
                    return _connection.Table<ChannelContactSharingMessageRecord>()
                        .Where(n=> n.ChannelId == channelId && n.State == nameof(ChannelMessageState.Unsent))
                        .ToList()
                        .Select(c => 
                            new ChannelContactSharingMessage(
                                c.Id,
                                c.ChannelId,
                                c.ServerChannelId,
                                c.SenderUserId,
                                c.Content,
                                c.TimeSent,
                                c.TimeReceived,
                                c.State,
                                c.IsDeleted))
                        .ToList();
                }
            }
            catch(Exception ex) {
                // On failure the result is null, not an empty list, so callers must check for null
                // before iterating.
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }
        public void RemoveMessagesForChannel(string channelId) {
            try {
                lock (_syncroot) {
                    // Deletes every row of the channel in one parameterised statement; errors are
                    // logged and swallowed, so a failed delete leaves the rows in place without
                    // telling the caller.
                    _connection.Execute("DELETE FROM ChannelContactSharingMessage Where ChannelId = ?", channelId);
                }
            }
            catch(Exception ex) {
                LogManager.Error(ex.Message, ex);
            }
        }

        #endregion
    }
}
