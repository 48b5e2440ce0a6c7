/*
 * Read-only queries over the stored patient group channels and their members, returned as
 * lightweight view objects. Each query runs under the shared _syncroot lock. On any exception the
 * query logs the error and returns null. Member details come from a join of channel membership
 * with network users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PatientGroupChannelSqlDataView : SqlDataViewBase, PatientGroupChannelDataView
    {
        private readonly SecurityContext _securityContext;

        public PatientGroupChannelSqlDataView(SecurityContext securityContext, IDatabaseConnection connection) : base(connection)
        {
            _securityContext = securityContext;
        }

        /// <summary>
        /// Lists every channel of the network. Each view carries the local record Id, not the
        /// server channel id, together with the patient name and unread flag.
        /// </summary>
        public List<PatientGroupChannelBasicView> GetAllChannelsForNetwork(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PatientGroupChannelRecord>().Where(n => n.NetworkId == networkId).ToList().Select(n => new PatientGroupChannelBasicView(n.NetworkId, n.Id, n.PatientName, n.HasUnreadMessages)).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// First throws when no record has this server channel id. That exception is caught below,
        /// so an unknown id yields null just like a real failure.
        /// </summary>
        public PatientGroupChannelBasicView GetByServerId(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var item = _connection.Table<PatientGroupChannelRecord>().First(n => n.ServerChannelId == serverChannelId);
                    return new PatientGroupChannelBasicView(item.NetworkId, item.Id, item.PatientName, item.HasUnreadMessages);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Joins channel membership to NetworkUser on UserId so that each member comes back with a
        /// first and last name. The NetworkId filter limits the result to one network. A member
        /// with no matching NetworkUser row is left out by the inner join.
        /// </summary>
        public List<GroupChannelMemberDataViewItem> GetMembers(string networkId, string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    string sql = @"SELECT NetworkUser.UserId, NetworkUser.FirstName, NetworkUser.LastName FROM PatientGroupChannelMember " +
                                 " JOIN NetworkUser ON PatientGroupChannelMember.UserId = NetworkUser.UserId " +
                                 " WHERE ChannelId = ? " +
                                 " AND NetworkId = ?";
                    // The parameters are bound in the order of the placeholders: serverChannelId
                    // for ChannelId first, then networkId.
                    return _connection.Query<GroupChannelMemberDataViewItem>(sql, new object[] { serverChannelId, networkId });
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
    }
}
