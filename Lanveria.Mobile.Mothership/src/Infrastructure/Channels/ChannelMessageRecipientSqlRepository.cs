/*
 * Stores per-recipient delivery and read state for channel messages across two stores: the
 * connection given to the constructor and a second IDatabaseConnection resolved from the
 * application container. Reads and updates try the constructor's connection first and fall back to
 * the container's connection only when nothing is found there. The create methods read group
 * members from the container's connection and insert into the constructor's connection.
 * MoveRecordsFromMainToNew drains rows from the container's store into the constructor's store.
 * Every method holds the base-class lock while it works, and most failures are logged and turned
 * into null, false or a silent return instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class ChannelMessageRecipientSqlRepository : SqlRepositoryBase<ChannelMessageRecipientRecord>, ChannelMessageRecipientRepository
    {
        /// <summary>
        /// Second connection, resolved from the Ninject container when the object is built. It
        /// serves as the fallback store, and as the source of NetworkUser and group-member data.
        /// </summary>
        IDatabaseConnection _mainConnection = null;
        public ChannelMessageRecipientSqlRepository(IDatabaseConnection connection):base(connection)
        {
            _mainConnection = Application.Ioc.Get<IDatabaseConnection>();
        }

        public List<ChannelMessageRecipient> GetRecipientsOfMessage(string messageId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Rows are read from the constructor's connection first. The fallback store is
                    // queried only when none are found, so results from the two stores are never
                    // merged.
                    var records = _connection.Table<ChannelMessageRecipientRecord>().Where(n => n.MessageId == messageId).ToList();
                    if(records.Count==0)
                    {
                        var newresults = _mainConnection.Connection.Table<ChannelMessageRecipientRecord>().Where(n => n.MessageId == messageId).ToList();
                        records.AddRange(newresults);
                    }
                    return records.Select(c => {
                        ChannelMessageRecipient ret = new ChannelMessageRecipient(c.MessageId, c.NetworkUserIncrementId, c.Delivered, c.Read,c.TimeEffected,c.ServerChannelId);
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

        public void Insert(ChannelMessageRecipient recipient)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = new ChannelMessageRecipientRecord(recipient.MessageId, recipient.NetworkUserIncrementId, recipient.IsDelivered(), recipient.IsRead(),recipient.TimeEffected, recipient.ServerChannelId);
                    _connection.Insert(record);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public void Update(ChannelMessageRecipient recipient)
        {
            try
            {
                lock (_syncroot)
                {
                    // The match key is the pair of MessageId and NetworkUserIncrementId. The
                    // inMain flag records which store the row came from, so the write goes back to
                    // that same store.
                    var record = _connection.Find<ChannelMessageRecipientRecord>(n => n.MessageId == recipient.MessageId && n.NetworkUserIncrementId == recipient.NetworkUserIncrementId);
                    var inMain = false;
                    if(record== null)
                    {
                        record = _mainConnection.Connection.Find<ChannelMessageRecipientRecord>(n => n.MessageId == recipient.MessageId && n.NetworkUserIncrementId == recipient.NetworkUserIncrementId);
                        inMain = true;
                    }
                    // If neither store holds the row, the update is silently dropped and nothing
                    // is created.
                    if (record == null)
                    {
                        return;
                    }
                    // Only TimeEffected, Delivered and Read are copied onto the row, and its other
                    // columns keep their stored values.
                    record.TimeEffected = recipient.TimeEffected;
                    record.Delivered = recipient.IsDelivered();
                    record.Read = recipient.IsRead();
            
                    if (inMain)
                    {
                        _mainConnection.Connection.Update(record);
                    }
                    else
                    {
                        _connection.Update(record);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public ChannelMessageRecipient Get(string messageId, int networkUserIncrementId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Same lookup order as Update: the constructor's connection first, then the
                    // fallback store, and null if the row is in neither store or if an error
                    // occurs.
                    var record = _connection.Find<ChannelMessageRecipientRecord>(n => n.MessageId == messageId && n.NetworkUserIncrementId == networkUserIncrementId);
                    if (record != null)
                    {
                        return new ChannelMessageRecipient(record.MessageId, record.NetworkUserIncrementId, record.Delivered, record.Read, record.TimeEffected, record.ServerChannelId);
                    }
                    else
                    {
                        record = _mainConnection.Connection.Find<ChannelMessageRecipientRecord>(n => n.MessageId == messageId && n.NetworkUserIncrementId == networkUserIncrementId);
                        if (record != null)
                        {
                            return new ChannelMessageRecipient(record.MessageId, record.NetworkUserIncrementId, record.Delivered, record.Read, record.TimeEffected, record.ServerChannelId);
                        }
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        public ChannelMessageRecipient GetUsingUserId(string messageId, string userId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Turns the string UserId into the numeric NetworkUser Id, which the recipient
                    // table keys on. That lookup always uses the container's connection.
                    string query = "SELECT Id FROM NetworkUser WHERE UserId = ?";
                    var user = _mainConnection.Connection.Query<Domain.Users.NetworkUserRecord>(query, userId).FirstOrDefault();
                    if(user!= null)
                    {
                        // Reuses the same SQL text for both stores, first the constructor's
                        // connection and then the fallback.
                        query = "SELECT MessageId, NetworkUserIncrementId, Delivered, Read, TimeEffected, ServerChannelId FROM ChannelMessageRecipient where MessageId = ? AND NetworkUserIncrementId = ?";
                        var record = _connection.Query<ChannelMessageRecipientRecord>(query, messageId, user.Id).FirstOrDefault();
                        if (record != null)
                        {
                            return new ChannelMessageRecipient(record.MessageId, record.NetworkUserIncrementId, record.Delivered, record.Read, record.TimeEffected, record.ServerChannelId);
                        }
                        else
                        {
                            record = _mainConnection.Connection.Query<ChannelMessageRecipientRecord>(query, messageId, user.Id).FirstOrDefault();
                            if (record != null)
                            {
                                return new ChannelMessageRecipient(record.MessageId, record.NetworkUserIncrementId, record.Delivered, record.Read, record.TimeEffected, record.ServerChannelId);
                            }
                        }
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        public void CreateRecordsForPrivateGroupMessage(string messageId, string privateGroupChannelId, string localUserId, string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Builds one recipient row per member of the private group, excluding the
                    // local user and anyone outside the given network. Every row starts with
                    // Delivered and Read set to 0. Parameters are positional, so the argument
                    // order below must follow the placeholders: messageId, ServerChannelId,
                    // A.ChannelId, A.UserId, B.NetworkId. The same channel id fills both the
                    // ServerChannelId and A.ChannelId slots.
                    var query = "SELECT ? as MessageId, B.Id as NetworkUserIncrementId, 0 as Delivered, 0 as Read, " + DateTime.Now.ToUniversalTime().Ticks.ToString() +" as TimeEffected, ? as ServerChannelId from PrivateGroupChannelMember A JOIN NetworkUser B ON A.UserId = B.UserId WHERE A.ChannelId = ? AND A.UserId <> ? AND B.NetworkId = ?";
                    var recipients = _mainConnection.Connection.Query<ChannelMessageRecipientRecord>(query, messageId, privateGroupChannelId, privateGroupChannelId, localUserId, networkId);
                    foreach (var record in recipients)
                    {
                        // Each row's TimeEffected is set to the local DateTime.Now before insert,
                        // replacing the ticks value that the query produced.
                        record.TimeEffected = DateTime.Now;
                        _connection.Insert(record);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public void CreateRecordsForPatientGroupMessage(string messageId, string privateGroupChannelId, string localUserId, string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Identical to the private-group version except that members come from
                    // PatientGroupChannelMember. The same positional parameter order applies.
                    var query = "SELECT ? as MessageId, B.Id as NetworkUserIncrementId, 0 as Delivered, 0 as Read, " + DateTime.Now.ToUniversalTime().Ticks.ToString() + " as TimeEffected, ? as ServerChannelId from PatientGroupChannelMember A JOIN NetworkUser B ON A.UserId = B.UserId WHERE A.ChannelId = ? AND A.UserId <> ? AND B.NetworkId = ?";
                    var recipients = _mainConnection.Connection.Query<ChannelMessageRecipientRecord>(query, messageId, privateGroupChannelId, privateGroupChannelId, localUserId, networkId);
                    foreach (var record in recipients)
                    {
                        record.TimeEffected = DateTime.Now;
                        _connection.Insert(record);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public bool IsAllDelivered(string messageId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Counts rows for the message that are still undelivered.
                    string query = "SELECT COUNT(*) FROM ChannelMessageRecipient WHERE MessageId = ? AND Delivered = 0";
                    var notDelivered = _connection.ExecuteScalar<int>(query, messageId);
                    // The fallback store is consulted only when the first count is zero. For
                    // example, a first count of 2 returns false at once. A first count of 0 with a
                    // fallback count of 1 gives 1 and false. Zero in both stores, including a
                    // message with no rows at all, gives true.
                    if (notDelivered == 0)
                    {
                        var notDeliveredMain = _mainConnection.Connection.ExecuteScalar<int>(query, messageId);
                        notDelivered = notDelivered + notDeliveredMain;
                    }
                    return (notDelivered == 0);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        public bool IsAllRead(string messageId)
        {
            try
            {
                lock (_syncroot)
                {
                    string query = "SELECT COUNT(*) FROM ChannelMessageRecipient WHERE MessageId = ? AND Read = 0";
                    // Same two-store counting as IsAllDelivered, applied to the Read flag.
                    var notDelivered = _connection.ExecuteScalar<int>(query, messageId);
                    if (notDelivered == 0)
                    {
                        var notDeliveredMain = _mainConnection.Connection.ExecuteScalar<int>(query, messageId);
                        notDelivered = notDelivered + notDeliveredMain;
                    }
                    var all = _connection.Table<ChannelMessageRecipientRecord>().Count(n => n.MessageId == messageId);
                    // The result depends only on the combined unread count, and an exception
                    // yields false.
                    return (notDelivered == 0);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }
        
        /// <summary>
        /// Processes up to maxrecords rows from the fallback store and returns how many were
        /// inserted into the constructor's store. Each processed source row is deleted from the
        /// fallback store, whether or not it was copied. On an exception the error is logged and
        /// the count reached so far is returned.
        /// </summary>
        public int MoveRecordsFromMainToNew(int maxrecords, bool AddServerChannelId, bool CopyAllRecords)
        {
            int moved = 0;
            int total = 0;
            int deleted = 0;
            try
            {
                lock (_syncroot)
                {
                    var allRecords = _mainConnection.Connection.Table<ChannelMessageRecipientRecord>().Take(maxrecords);
                    total = allRecords.Count();
                    foreach (var record in allRecords)
                    {
                        var shouldTransfer = true;
                        var recordToInsert = new  ChannelMessageRecipientRecord(record.MessageId, record.NetworkUserIncrementId,
                            record.Delivered, record.Read, record.TimeEffected, record.ServerChannelId);
                        // When asked, a missing ServerChannelId is recovered by matching MessageId
                        // against the text message table, and then the media message table, in the
                        // fallback store. If neither table has the message, the value stays empty.
                        if(AddServerChannelId)
                        {
                            if(string.IsNullOrEmpty(record.ServerChannelId))
                            {
                                var textmsg = _mainConnection.Connection.Find<ChannelTextMessageRecord>(n => n.Id == record.MessageId);
                                if(textmsg == null)
                                {
                                    var mediamsg = _mainConnection.Connection.Find<ChannelMediaMessageRecord>(n => n.Id == record.MessageId);
                                    if(mediamsg != null)
                                    {
                                        recordToInsert.ServerChannelId = mediamsg.ServerChannelId;
                                    }
                                }
                                else
                                {
                                    recordToInsert.ServerChannelId = textmsg.ServerChannelId;
                                }
                            }
                        }
                        // With CopyAllRecords false, only rows that end up with a ServerChannelId
                        // are inserted. For example, an orphan row with no matching message is
                        // deleted from the source but not copied.
                        if (CopyAllRecords)
                        {
                            _connection.Insert(recordToInsert);
                            moved++;
                        }
                        else
                        {
                            if(!string.IsNullOrEmpty(recordToInsert.ServerChannelId))
                            {
                                _connection.Insert(recordToInsert);
                                moved++;
                            }
                        }
                        if (shouldTransfer)
                        {
                            var affected = _mainConnection.Connection.Delete(record);
                            deleted = deleted + affected;
                        }
                        LogManager.Debug(string.Format("Processed {0} {1} {2}", record.Id, record.MessageId, record.NetworkUserIncrementId));
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            // Runs after the try block, so the totals are logged even when the loop stops early on
            // an error.
            LogManager.Debug(string.Format("Records found :{0} Records Moved :{1} from old Recipient DB to New DB. Deleted : {2}", total, moved, deleted));
            return moved;
        }

        public void RemoveRecordsForChannel(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Deletes from the constructor's connection only, and it matches the channelId
                    // argument against the ServerChannelId column. Rows left in the fallback store
                    // stay there.
                    int result = _connection.Execute("DELETE FROM ChannelMessageRecipient Where ServerChannelId = ?", channelId);
                    LogManager.Debug(String.Format("Deleted {0} records form ChannelMessageRecipient", result));
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

    }
}
