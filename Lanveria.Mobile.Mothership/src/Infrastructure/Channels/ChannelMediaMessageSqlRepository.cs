/*
 * Persists channel media messages, mapping between the domain ChannelMediaMessage and the stored
 * ChannelMediaMessageRecord row in both directions. Every method runs its database work inside the
 * shared base-class lock, so calls on one instance are serialized. Reads log any exception and
 * return null, and so do the cleanup methods' error paths, while Save logs and rethrows. Save
 * writes State as the enum's name, which is why the state filters compare plain strings.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    /// <summary>
    /// Repository for media messages held in the single connection passed to the constructor.
    /// </summary>
    public class ChannelMediaMessageSqlRepository : SqlRepositoryBase<ChannelMediaMessageRecord>, ChannelMediaMessageRepository
    {
        public ChannelMediaMessageSqlRepository(IDatabaseConnection connection)
            : base(connection)
        { }

        public ChannelMediaMessage Get(string messageId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Looks the row up by its message Id and returns null both when no row exists
                    // and when the lookup throws.
                    var record = _connection.Find<ChannelMediaMessageRecord>(n => n.Id == messageId);
                    if (record != null)
                    {
                        return new ChannelMediaMessage(record.Id, record.ChannelId, record.ServerChannelId, record.SenderUserId, record.TimeSent, record.TimeReceived, record.Filename, record.Caption, record.State, record.SharedMediaId, record.IsDeleted);
                    }
                    else
                        return null;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        public void Save(ChannelMediaMessage channelMessage)
        {
            try
            {
                lock (_syncroot)
                {
                    // An empty or null Id is rejected here, and the catch below logs it and
                    // rethrows the ArgumentException to the caller.
                    if (string.IsNullOrEmpty(channelMessage.Id))
                        throw new ArgumentException("Cannot save channel with null Id");

                    // Acts as an upsert: it looks for an existing row with this Id, inserting when
                    // none is found and updating it otherwise.
                    var result = _connection.Find<ChannelMediaMessageRecord>(n => n.Id == channelMessage.Id);
                    bool insertRequired = false;

                    if (result == null)
                        insertRequired = true;

                    // State is stored through ToString, so for example Unsent is written as the
                    // text "Unsent" that GetUnsent filters on.
                    var record = new ChannelMediaMessageRecord(channelMessage.Id, channelMessage.ChannelId, channelMessage.ServerChannelId, channelMessage.SenderUserId, channelMessage.TimeSent, channelMessage.TimeReceived, channelMessage.Filename, channelMessage.Caption, channelMessage.State.ToString(), channelMessage.SharedMediaId, channelMessage.IsDeleted);

                    if (insertRequired)
                        _connection.Insert(record);
                    else
                        _connection.Update(record);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                throw;
            }
        }

        public List<ChannelMediaMessage> GetMessagesByState(string state)
        {
            try
            {
                lock (_syncroot)
                {
                    // The filter on State is an exact string match against the stored enum name,
                    // and the rows are turned into a list before the in-memory Select builds the
                    // domain objects.
                    return _connection.Table<ChannelMediaMessageRecord>().Where(n => n.State == state).ToList().Select(c => {
                        ChannelMediaMessage ret = new ChannelMediaMessage(c.Id, c.ChannelId, c.ServerChannelId, c.SenderUserId, c.TimeSent, c.TimeReceived, c.Filename, c.Caption, c.State, c.SharedMediaId, c.IsDeleted);
                        return ret;
                    }).ToList(); 
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }
        
        public void RemoveMessagesForChannel(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Raw SQL that deletes every media message whose ChannelId matches. Failures
                    // are only logged, so callers cannot tell whether any rows were removed.
                    int result = _connection.Execute("DELETE FROM ChannelMediaMessage Where ChannelId = ?", channelId);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public List<ChannelMediaMessage> GetUnsent(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Uses nameof(ChannelMessageState.Unsent) so that the text matches what Save
                    // stores through State.ToString().
                    return _connection.Table<ChannelMediaMessageRecord>().Where(n => n.ChannelId == channelId && n.State == nameof(ChannelMessageState.Unsent)).ToList().Select(c => {
                        ChannelMediaMessage ret = new ChannelMediaMessage(c.Id, c.ChannelId, c.ServerChannelId, c.SenderUserId, c.TimeSent, c.TimeReceived, c.Filename, c.Caption, c.State, c.SharedMediaId, c.IsDeleted);
                        return ret;
                    }).ToList();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }
    }
}
