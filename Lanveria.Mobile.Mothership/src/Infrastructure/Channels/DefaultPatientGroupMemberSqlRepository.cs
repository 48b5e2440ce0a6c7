/*
 * Stores, per network, the members of the default patient group in one table whose rows hold
 * either a user or a private group. Rows with a UserId set are user members, and rows with a
 * ServerChannelId set are private-group members. The two add methods are upserts keyed on the
 * network plus that identifier. Every call runs under the shared _syncroot lock and catches all
 * exceptions, so failures are only logged. Readers return null on failure, which callers must tell
 * apart from an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class DefaultPatientGroupMemberSqlRepository : SqlRepositoryBase<DefaultPatientGroupMemberRecord>, DefaultPatientGroupMemberRepository
    {
        public DefaultPatientGroupMemberSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Returns only the rows that name a private group, identified by a non-null
        /// ServerChannelId. The first ToList runs the query, so building the domain objects happens
        /// in memory afterwards.
        /// </summary>
        public List<DefaultPatientGroupPrivateGroupMember> GetPrivateGroups(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<DefaultPatientGroupMemberRecord>().Where(n => n.NetworkId == networkId && n.ServerChannelId != null).ToList().Select(n => new DefaultPatientGroupPrivateGroupMember(n.NetworkId, n.ServerChannelId)).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Null means the read failed; a network with no private groups gives an empty list
                // instead.
                return null;
            }
        }

        /// <summary>
        /// Mirrors GetPrivateGroups but picks the user rows, identified by a non-null UserId, and
        /// carries each user's IsAdmin flag.
        /// </summary>
        public List<DefaultPatientGroupUserMember> GetUsers(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<DefaultPatientGroupMemberRecord>().Where(n => n.NetworkId == networkId && n.UserId != null).ToList().Select(n => new DefaultPatientGroupUserMember(n.NetworkId, n.UserId, n.IsAdmin)).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Upsert keyed on networkId plus userId, so repeated calls never add a second row for the
        /// same pair. For example, calling ("n1","u1",false) and then ("n1","u1",true) leaves one
        /// row with IsAdmin true.
        /// </summary>
        public void AddUserMember(string networkId, string userId, bool isAdmin)
        {
            try
            {
                lock (_syncroot)
                {
                    var exist = _connection.Find<DefaultPatientGroupMemberRecord>(n => n.NetworkId == networkId && n.UserId == userId);
                    // A null Find result means the pair is not stored yet, so a new user row is
                    // inserted with ServerChannelId left unset.
                    if (exist == null)
                    {
                        _connection.Insert(new DefaultPatientGroupMemberRecord { NetworkId = networkId, UserId = userId, IsAdmin = isAdmin });
                    }
                    else
                    {
                        exist.IsAdmin = isAdmin;
                        _connection.Update(exist);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Upsert keyed on networkId plus serverChannelId. Private-group rows never carry admin
        /// rights, so IsAdmin is forced to false on both insert and update.
        /// </summary>
        public void AddPrivateGroupMember(string networkId, string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var exist = _connection.Find<DefaultPatientGroupMemberRecord>(n => n.NetworkId == networkId && n.ServerChannelId == serverChannelId);
                    if (exist == null)
                    {
                        _connection.Insert(new DefaultPatientGroupMemberRecord { NetworkId = networkId, ServerChannelId = serverChannelId, IsAdmin = false });
                    }
                    else
                    {
                        exist.IsAdmin = false;
                        _connection.Update(exist);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Removes every row of the network in one statement, both user and private-group members,
        /// typically before a full reload of the membership.
        /// </summary>
        public void Clear(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Execute(@"DELETE FROM DefaultPatientGroupMember Where NetworkId = ?", new object[] { networkId });               
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
