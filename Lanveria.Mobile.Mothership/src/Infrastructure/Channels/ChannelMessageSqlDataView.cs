/*
 * Reads and updates channel messages stored in SQLite, where each kind of message has its own
 * table keyed by message id. Queries that span kinds run one statement per table listed in the
 * static arrays and merge the results in memory, so a new kind must be added to the right arrays
 * and to Get and GetHistory. Every query runs under the base class's _syncroot lock. On any
 * exception the query logs and returns null, 0 or an empty list; the void methods only log. Rows
 * with a null SenderUserId are treated as system messages, and states move from Received to Read
 * or Ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using SQLite;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class ChannelMessageSqlDataView : SqlDataViewBase, ChannelMessageDataView
    {
        /// <summary>
        /// The SQL compares these enum names against the text stored in each table's State column.
        /// </summary>
        private static readonly string ReceivedState = ChannelMessageState.Received.ToString();
        private static readonly string ReadState = ChannelMessageState.Read.ToString();
        private static readonly string IgnoredState = ChannelMessageState.Ignored.ToString();

        // Messages that carry content from a sender and take part in read notifications
        private static readonly string[] ContentMessageTables =
        {
            "ChannelTextMessage",
            "ChannelMediaMessage",
            "ChannelContactSharingMessage",
            "ChannelInteractiveMessage"
        };

        // Messages that count towards a channel's unread messages (see ChannelManager.ReceiveMessage)
        private static readonly string[] UnreadCountedMessageTables =
        {
            "ChannelTextMessage",
            "ChannelMediaMessage",
            "ChannelContactSharingMessage",
            "ChannelInteractiveMessage",
            "ChannelPinnedMediaMessage"
        };

        /// <summary>
        /// The two pin kinds, which MarkPinUnpinMessagesAsReadByChannelId marks as read together.
        /// </summary>
        private static readonly string[] PinUnpinMessageTables =
        {
            "ChannelPinnedMediaMessage",
            "ChannelPinnedMediaRemovedMessage"
        };

        /// <summary>
        /// Every message table. GetNumberOfMessagesInChannel sums a count over all of them.
        /// </summary>
        private static readonly string[] AllMessageTables =
        {
            "ChannelTextMessage",
            "ChannelMediaMessage",
            "ChannelPinnedMediaMessage",
            "ChannelPinnedMediaRemovedMessage",
            "ChannelContactSharingMessage",
            "ChannelInteractiveMessage"
        };

        public ChannelMessageSqlDataView(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Looks in the tables in a fixed order and returns the first hit. If an id appeared in two
        /// tables, the text table would win. A missing id and a failed query both give null.
        /// </summary>
        public ChannelMessage Get(string id)
        {
            try
            {
                lock (_syncroot)
                {
                    var textRecord = _connection.Find<ChannelTextMessageRecord>(n => n.Id == id);
                    if (textRecord != null)
                    {
                        return ToMessage(textRecord);
                    }

                    var mediaRecord = _connection.Find<ChannelMediaMessageRecord>(n => n.Id == id);
                    if (mediaRecord != null)
                    {
                        return ToMessage(mediaRecord);
                    }

                    var pinnedRecord = _connection.Find<ChannelPinnedMediaMessageRecord>(n => n.Id == id);
                    if (pinnedRecord != null)
                    {
                        return ToMessage(pinnedRecord);
                    }

                    var pinnedRemovedRecord = _connection.Find<ChannelPinnedMediaRemovedMessageRecord>(n => n.Id == id);
                    if (pinnedRemovedRecord != null)
                    {
                        return ToMessage(pinnedRemovedRecord);
                    }

                    var contactSharingRecord = _connection.Find<ChannelContactSharingMessageRecord>(n => n.Id == id);
                    if (contactSharingRecord != null)
                    {
                        return ToMessage(contactSharingRecord);
                    }

                    var interactiveRecord = _connection.Find<ChannelInteractiveMessageRecord>(n => n.Id == id);
                    if (interactiveRecord != null)
                    {
                        return ToMessage(interactiveRecord);
                    }

                    return null;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Null dates mean no cutoff, so each table offers its newest `count` rows.
        /// </summary>
        public List<ChannelMessage> GetHistoryByLocalId(string channelId, int count, bool ignoreSystemMessages)
        {
            return GetHistory(channelId, count, null, null, null, null, null, null, ignoreSystemMessages);
        }

        /// <summary>
        /// Each date filters only its own table (TimeSent &lt; date), so every kind can be paged
        /// from its own position.
        /// </summary>
        public List<ChannelMessage> GetHistoryByLocalIdBeforeDate(string channelId, int count, DateTime textMessageDate,
            DateTime mediaMessageDate, DateTime pinnedMessageDate, DateTime pinnedMessageRemovedDate,
            DateTime ContactSharingMessageRemovedDate, DateTime interactiveMessageRemovedDate, bool ignoreSystemMessages)
        {
            return GetHistory(channelId, count, textMessageDate, mediaMessageDate, pinnedMessageDate,
                pinnedMessageRemovedDate, ContactSharingMessageRemovedDate, interactiveMessageRemovedDate,
                ignoreSystemMessages);
        }

        /// <summary>
        /// Adds one COUNT per table. For example, 3 text and 2 media rows give 5. Dropping rows
        /// with a null sender leaves out system messages.
        /// </summary>
        public int GetNumberOfMessagesInChannel(string channelId, bool ignoreSystemMessages)
        {
            try
            {
                lock (_syncroot)
                {
                    var condition = ignoreSystemMessages
                        ? "ChannelId = ? AND SenderUserId IS NOT NULL"
                        : "ChannelId = ?";

                    return AllMessageTables.Sum(table =>
                        _connection.ExecuteScalar<int>($"SELECT COUNT(*) FROM {table} WHERE {condition}", channelId));
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return 0;
            }
        }

        /// <summary>
        /// Matches on ServerChannelId, unlike the local-id queries below. A NULL SenderUserId makes
        /// `&lt;&gt;` unknown rather than true, so system messages are never returned, and a null
        /// localUserId returns nothing. Pinned media rows are not in these tables.
        /// </summary>
        public List<string> GetUnreadMessageIdsByServerId(string serverChannelId, string localUserId)
        {
            try
            {
                lock (_syncroot)
                {
                    var ids = new List<string>();

                    foreach (var table in ContentMessageTables)
                    {
                        ids.AddRange(_connection.QueryScalars<string>(
                            $"SELECT Id FROM {table} WHERE ServerChannelId = ? AND State = ? AND SenderUserId <> ?",
                            serverChannelId, ReceivedState, localUserId));
                    }

                    return ids;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Only rows still in Received state change, so a message that was already read or ignored
        /// keeps its state.
        /// </summary>
        public void MarkSpecifiedUnreadMessagesAsRead(List<string> messageIds)
        {
            SetStateOfUnreadMessages(messageIds, ReadState);
        }

        public void MarkSpecifiedUnreadMessagesAsIgnored(List<string> messageIds)
        {
            SetStateOfUnreadMessages(messageIds, IgnoredState);
        }

        public void MarkSystemMessagesAsReadByChannelId(string serverChannelId)
        {
            // Callers pass the local channel id: system messages are stored without a server channel id
            try
            {
                lock (_syncroot)
                {
                    // Only the content tables, and only rows still Received. The pin tables are
                    // handled by MarkPinUnpinMessagesAsReadByChannelId.
                    foreach (var table in ContentMessageTables)
                    {
                        _connection.Execute(
                            $"UPDATE {table} SET State = ? WHERE ChannelId = ? AND SenderUserId IS NULL AND State = ?",
                            ReadState, serverChannelId, ReceivedState);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void MarkPinUnpinMessagesAsReadByChannelId(string serverChannelId)
        {
            // Callers pass the local channel id, as for system messages
            try
            {
                lock (_syncroot)
                {
                    // Unlike the system-message update, this has no sender condition, so pins from
                    // any user are marked as read.
                    foreach (var table in PinUnpinMessageTables)
                    {
                        _connection.Execute(
                            $"UPDATE {table} SET State = ? WHERE ChannelId = ? AND State = ?",
                            ReadState, serverChannelId, ReceivedState);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Takes the newest Received row from each of five tables (pin-removed rows are not
        /// consulted), then the newest of those. There is no sender filter, so the local user's own
        /// and system messages can be returned. ToList ends the SQL part, and ToMessage then runs
        /// in memory.
        /// </summary>
        public ChannelMessage GetMostRecentUnreadMessageForChannel(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var messages = new List<ChannelMessage>();

                    messages.AddRange(_connection.Table<ChannelTextMessageRecord>()
                        .Where(n => n.ChannelId == channelId && n.State == ReceivedState)
                        .OrderByDescending(n => n.TimeSent).Take(1).ToList().Select(ToMessage));
                    messages.AddRange(_connection.Table<ChannelMediaMessageRecord>()
                        .Where(n => n.ChannelId == channelId && n.State == ReceivedState)
                        .OrderByDescending(n => n.TimeSent).Take(1).ToList().Select(ToMessage));
                    messages.AddRange(_connection.Table<ChannelContactSharingMessageRecord>()
                        .Where(n => n.ChannelId == channelId && n.State == ReceivedState)
                        .OrderByDescending(n => n.TimeSent).Take(1).ToList().Select(ToMessage));
                    messages.AddRange(_connection.Table<ChannelInteractiveMessageRecord>()
                        .Where(n => n.ChannelId == channelId && n.State == ReceivedState)
                        .OrderByDescending(n => n.TimeSent).Take(1).ToList().Select(ToMessage));
                    messages.AddRange(_connection.Table<ChannelPinnedMediaMessageRecord>()
                        .Where(n => n.ChannelId == channelId && n.State == ReceivedState)
                        .OrderByDescending(n => n.TimeSent).Take(1).ToList().Select(ToMessage));

                    // The sort is stable, so on equal TimeSent the table added first wins,
                    // starting with text.
                    return messages.OrderByDescending(n => n.TimeSent).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Counts across all channels. Pinned media rows count but pin-removed rows do not. A null
        /// sender fails `&lt;&gt;`, so system messages are not counted. For example, 2 unread texts
        /// and 1 unread pin give 3.
        /// </summary>
        public int GetUnreadMessageCount(string localUserId)
        {
            try
            {
                lock (_syncroot)
                {
                    return UnreadCountedMessageTables.Sum(table =>
                        _connection.ExecuteScalar<int>(
                            $"SELECT COUNT(*) FROM {table} WHERE State = ? AND SenderUserId <> ?",
                            ReceivedState, localUserId));
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return 0;
            }
        }

        public int GetUnreadMessageCountForChannel(string localUserId, string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    return UnreadCountedMessageTables.Sum(table =>
                        _connection.ExecuteScalar<int>(
                            $"SELECT COUNT(*) FROM {table} WHERE ChannelId = ? AND State = ? AND SenderUserId <> ?",
                            channelId, ReceivedState, localUserId));
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return 0;
            }
        }

        /// <summary>
        /// Only text messages carry the IsMentioned flag, so mentions come from that table alone.
        /// </summary>
        public List<ChannelMessage> GetMentions(int count)
        {
            return GetMentions(count, null);
        }

        public List<ChannelMessage> GetMentionsBeforeDate(int count, DateTime lastMessageDate)
        {
            return GetMentions(count, lastMessageDate);
        }

        /// <summary>
        /// Counts mentioned, undeleted texts whatever their read state.
        /// </summary>
        public int GetNumberOfMentions()
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<ChannelTextMessageRecord>()
                        .Where(n => n.IsMentioned == true && n.IsDeleted == false)
                        .Count();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return 0;
            }
        }

        private List<ChannelMessage> GetMentions(int count, DateTime? beforeDate)
        {
            try
            {
                lock (_syncroot)
                {
                    var query = _connection.Table<ChannelTextMessageRecord>()
                        .Where(n => n.IsMentioned == true && n.IsDeleted == false);

                    if (beforeDate.HasValue)
                    {
                        var date = beforeDate.Value;
                        query = query.Where(n => n.TimeSent < date);
                    }

                    // Newest first, unlike GetHistory, which returns the messages oldest first.
                    return query.OrderByDescending(n => n.TimeSent).Take(count).ToList()
                        .Select(ToMessage).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return new List<ChannelMessage>();
            }
        }

        private List<ChannelMessage> GetHistory(string channelId, int count, DateTime? textMessageDate,
            DateTime? mediaMessageDate, DateTime? pinnedMessageDate, DateTime? pinnedMessageRemovedDate,
            DateTime? contactSharingMessageDate, DateTime? interactiveMessageDate, bool ignoreSystemMessages)
        {
            try
            {
                lock (_syncroot)
                {
                    // Each table contributes up to `count` rows, so up to six times `count` are
                    // merged before the newest `count` are kept. For example, with count 20, 20
                    // texts and 5 media rows give 25, and the 5 oldest of those are dropped.
                    var messages = new List<ChannelMessage>();

                    messages.AddRange(Latest<ChannelTextMessageRecord>(channelId, ignoreSystemMessages, textMessageDate, count)
                        .Select(ToMessage));
                    messages.AddRange(Latest<ChannelMediaMessageRecord>(channelId, ignoreSystemMessages, mediaMessageDate, count)
                        .Select(ToMessage));
                    messages.AddRange(Latest<ChannelPinnedMediaMessageRecord>(channelId, ignoreSystemMessages, pinnedMessageDate, count)
                        .Select(ToMessage));
                    messages.AddRange(Latest<ChannelPinnedMediaRemovedMessageRecord>(channelId, ignoreSystemMessages, pinnedMessageRemovedDate, count)
                        .Select(ToMessage));
                    messages.AddRange(Latest<ChannelContactSharingMessageRecord>(channelId, ignoreSystemMessages, contactSharingMessageDate, count)
                        .Select(ToMessage));
                    messages.AddRange(Latest<ChannelInteractiveMessageRecord>(channelId, ignoreSystemMessages, interactiveMessageDate, count)
                        .Select(ToMessage));

                    // The most recent messages of the channel, oldest first
                    return messages.OrderByDescending(n => n.TimeSent).Take(count).OrderBy(n => n.TimeSent).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return new List<ChannelMessage>();
            }
        }

        /// <summary>The newest messages of one table of the channel, before the date when one is given.</summary>
        private List<T> Latest<T>(string channelId, bool ignoreSystemMessages, DateTime? beforeDate, int count)
            where T : new()
        {
            // The table name comes from sqlite-net's mapping for T, so the record type's Table
            // attribute decides it. Query<T> requires the new() constraint.
            var sql = $"SELECT * FROM {_connection.GetMapping<T>().TableName} WHERE ChannelId = ?";
            var args = new List<object> { channelId };
            if (ignoreSystemMessages)
            {
                sql += " AND SenderUserId IS NOT NULL";
            }

            if (beforeDate.HasValue)
            {
                sql += " AND TimeSent < ?";
                args.Add(beforeDate.Value);
            }

            // The arguments must follow the placeholders in order: channel id, optional date, then
            // the LIMIT value, which is always last.
            args.Add(count);
            return _connection.Query<T>(sql + " ORDER BY TimeSent DESC LIMIT ?", args.ToArray());
        }

        /// <summary>
        /// Each id is tried against each of the four content tables, so 10 ids mean 40 UPDATE
        /// statements. There is no transaction, so if one statement throws, the updates already run
        /// stay applied and the rest are skipped.
        /// </summary>
        private void SetStateOfUnreadMessages(List<string> messageIds, string state)
        {
            try
            {
                lock (_syncroot)
                {
                    foreach (var messageId in messageIds)
                    {
                        foreach (var table in ContentMessageTables)
                        {
                            _connection.Execute($"UPDATE {table} SET State = ? WHERE Id = ? AND State = ?",
                                state, messageId, ReceivedState);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Record fields are passed to the constructor by position. The order differs between kinds
        /// (media takes its times before the filename), so check each constructor when adding a
        /// field.
        /// </summary>
        private static ChannelMessage ToMessage(ChannelTextMessageRecord record)
        {
            return new ChannelTextMessage(record.Id, record.ChannelId, record.ServerChannelId, record.SenderUserId,
                record.Content, record.TimeSent, record.TimeReceived, record.State, record.IsDeleted,
                record.FormattedContent, record.ReplyToId, record.IsMentioned);
        }

        private static ChannelMessage ToMessage(ChannelMediaMessageRecord record)
        {
            return new ChannelMediaMessage(record.Id, record.ChannelId, record.ServerChannelId, record.SenderUserId,
                record.TimeSent, record.TimeReceived, record.Filename, record.Caption, record.State,
                record.SharedMediaId, record.IsDeleted);
        }

        private static ChannelMessage ToMessage(ChannelPinnedMediaMessageRecord record)
        {
            return new ChannelPinnedMediaMessage(record.Id, record.ChannelId, record.ServerChannelId,
                record.SenderUserId, record.SharedMediaId, record.TimeSent, record.TimeReceived, record.PinTitle,
                record.State);
        }

        private static ChannelMessage ToMessage(ChannelPinnedMediaRemovedMessageRecord record)
        {
            return new ChannelPinnedMediaRemovedMessage(record.Id, record.ChannelId, record.ServerChannelId,
                record.SenderUserId, record.TimeSent, record.TimeReceived, record.PinTitle,
                record.OriginalPinnedMessageId, record.State);
        }

        private static ChannelMessage ToMessage(ChannelContactSharingMessageRecord record)
        {
            return new ChannelContactSharingMessage(record.Id, record.ChannelId, record.ServerChannelId,
                record.SenderUserId, record.Content, record.TimeSent, record.TimeReceived, record.State,
                record.IsDeleted);
        }

        private static ChannelMessage ToMessage(ChannelInteractiveMessageRecord record)
        {
            return new ChannelInteractiveMessage(record.Id, record.ChannelId, record.ServerChannelId,
                record.SenderUserId, record.Content, record.TimeSent, record.TimeReceived, record.State,
                record.IsDeleted);
        }
    }
}
