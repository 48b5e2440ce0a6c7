/*
 * Keeps the user membership of each patient group channel in a table keyed by the server channel
 * id and user id, with an admin flag per member. Members can be read in bulk or singly, added as
 * an upsert, removed, or promoted and demoted directly in SQL. All calls take the shared _syncroot
 * lock so reads and writes on the connection do not interleave. Every exception is caught and
 * logged. Reads then report null or false, and writes have no effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PatientGroupChannelMemberSqlRepository : SqlRepositoryBase<PatientGroupChannelMemberRecord>, PatientGroupChannelMemberRepository
    {
        public PatientGroupChannelMemberSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// The channelId parameter is matched against the record's ChannelId column, which holds
        /// the server-side channel id. The result is null on failure and empty for a channel with
        /// no members.
        /// </summary>
        public List<PatientGroupChannelMember> GetByServerId(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PatientGroupChannelMemberRecord>().Where(n => n.ChannelId == channelId).ToList().Select(n => new PatientGroupChannelMember(n.UserId, n.IsAdmin)).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Upsert keyed on channelId plus userId: an existing row only has its IsAdmin flag
        /// updated, otherwise a new record is built.
        /// </summary>
        public void AddMember(string channelId, string userId, bool isAdmin)
        {
            try
            {
                lock (_syncroot)
                {
                    var member = _connection.Find<PatientGroupChannelMemberRecord>(n => n.ChannelId == channelId && n.UserId == userId) ?? new PatientGroupChannelMemberRecord(channelId, userId, isAdmin);
                    member.IsAdmin = isAdmin;
                    // A record whose Id is still 0 has not been stored yet, so it comes from the
                    // constructor above and must be inserted rather than updated.
                    if (member.Id == 0)
                    {
                        _connection.Insert(member);
                    }
                    else
                    {
                        _connection.Update(member);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Deleting a member that is not stored is a no-op rather than an error.
        /// </summary>
        public void RemoveMember(string channelId, string userId)
        {
            try
            {
                lock (_syncroot)
                {
                    var member = _connection.Find<PatientGroupChannelMemberRecord>(n => n.ChannelId == channelId && n.UserId == userId);
                    if (member != null)
                    {
                        _connection.Delete(member);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }


        /// <summary>
        /// Returns false both when the pair is absent and when the query throws, so callers cannot
        /// tell a missing member from a failed read.
        /// </summary>
        public bool MemberExists(string channelId, string userId)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PatientGroupChannelMemberRecord>().Where(n => n.ChannelId == channelId && n.UserId == userId).Count() > 0;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Returns a domain member for the pair, or null both when no row matches and when the
        /// lookup throws.
        /// </summary>
        public PatientGroupChannelMember GetMember(string channelId, string userId)
        {
            try
            {
                lock (_syncroot)
                {
                    var member = _connection.Find<PatientGroupChannelMemberRecord>(n => n.ChannelId == channelId && n.UserId == userId);
                    if (member != null)
                    {
                        return new PatientGroupChannelMember(member.UserId, member.IsAdmin);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            return null;
        }

        /// <summary>
        /// Deletes every member row of the channel in one statement, for example when the channel
        /// itself is removed.
        /// </summary>
        public void RemoveChannel(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Execute(@"DELETE FROM PatientGroupChannelMember Where ChannelId = ?", new object[] { serverChannelId });               
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Sets the admin flag directly in SQL without loading the row. If the pair is not stored,
        /// no row matches and nothing changes.
        /// </summary>
        public void PromoteMember(string channelId, string userId)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Execute(@"UPDATE PatientGroupChannelMember SET IsAdmin = 1 Where ChannelId = ? AND UserId = ?", new object[] { channelId, userId }); 
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Counterpart of PromoteMember that clears the flag; unknown pairs are likewise left
        /// untouched.
        /// </summary>
        public void DemoteMember(string channelId, string userId)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Execute(@"UPDATE PatientGroupChannelMember SET IsAdmin = 0 Where ChannelId = ? AND UserId = ?", new object[] { channelId, userId });
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
