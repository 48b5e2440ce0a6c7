/*
 * Serves read-only views of private group channels from the local database: channel summaries for
 * a network or for one server channel id, and a channel's member list joined with user names. Each
 * query holds _syncroot while it uses the inherited connection, so calls that lock the same object
 * don't interleave. Any exception is logged and turned into a null return, so callers have to
 * treat null as a failed query, and for GetByServerId also as "not found".
 */
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PrivateGroupChannelSqlDataView : SqlDataViewBase, PrivateGroupChannelDataView
    {
        private readonly SecurityContext _securityContext;

        public PrivateGroupChannelSqlDataView(SecurityContext securityContext, IDatabaseConnection connection) : base(connection)
        {
            _securityContext = securityContext;
        }

        /// <summary>
        /// Returns one summary per channel row in the network; an unknown network gives an empty
        /// list, while a database error gives null.
        /// </summary>
        public List<PrivateGroupChannelBasicView> GetAllChannelsForNetwork(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    // The ToList before Select finishes reading the records, so the view
                    // constructor runs over loaded records rather than inside the query.
                    return
                        _connection.Table<PrivateGroupChannelRecord>().Where(n => n.NetworkId == networkId).ToList()
                            .Select(n =>
                            {
                                return new PrivateGroupChannelBasicView(n.NetworkId, n.Id, n.GroupName,
                                    n.HasUnreadMessages);
                            }).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Matches ServerChannelId only, whereas the repository's GetByServerId also matches the
        /// acknowledgement and broadcast server ids.
        /// </summary>
        public PrivateGroupChannelBasicView GetByServerId(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // First throws when no row matches; that lands in the catch, so a missing
                    // channel is logged as an error and returned as null, the same as a failure.
                    var record = _connection.Table<PrivateGroupChannelRecord>().First(n =>
                        n.ServerChannelId == serverChannelId);
                    return new PrivateGroupChannelBasicView(record.NetworkId, record.Id, record.GroupName, record.HasUnreadMessages);
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public List<GroupChannelMemberDataViewItem> GetMembers(string networkId, string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // The placeholders bind in order: the first ? takes serverChannelId and the
                    // second takes networkId, matching the argument order in the Query call below.
                    // The inner join drops member rows that have no NetworkUser row with the same
                    // UserId.
                    string sql = "SELECT NetworkUser.UserId, NetworkUser.FirstName, NetworkUser.LastName " +
                                 "FROM PrivateGroupChannelMember " +
                                 " JOIN NetworkUser ON PrivateGroupChannelMember.UserId = NetworkUser.UserId " +
                                 " WHERE ChannelId = ? " +
                                 " AND NetworkId = ?";

                    return _connection.Query<GroupChannelMemberDataViewItem>(sql, serverChannelId, networkId);
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
    }
}
