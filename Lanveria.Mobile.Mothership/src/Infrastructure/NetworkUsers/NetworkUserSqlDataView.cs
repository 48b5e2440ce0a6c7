/*
 * Lists the network users a local user can pick when starting a private message or a private
 * group, reading only UserId, FirstName and LastName into view objects. Each query runs under the
 * base class's _syncroot lock and binds its values to positional ? parameters. On any exception
 * the query logs the error and returns null, not an empty list, so callers must handle null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Views.Users;

namespace Lanveria.Mobile.Mothership.Infrastructure.NetworkUsers
{
    public class NetworkUserSqlDataView : SqlDataViewBase, NetworkUserDataView
    {
        public NetworkUserSqlDataView( IDatabaseConnection connection )
            : base( connection )
        {
        }

        public List<NewPrivateMessageNetworkUserViewObject> GetUsersAvailableForNewPrivateMessage( string networkId, string localUserId )
        {
            try
            {
                lock ( _syncroot )
                {
                    // Leaves out users who already have a non-hidden private message channel in
                    // this network, the local user, and users marked as removed. A NULL
                    // RemovedFromNetwork counts as not removed. LOWER makes the first-name
                    // ordering case-insensitive.
                    var sql = "SELECT UserId, FirstName, LastName FROM " + TableName<NetworkUserRecord>() + " WHERE UserId NOT IN (SELECT CounterPartyUserId FROM " + TableName<PrivateMessageChannelRecord>() + " WHERE NetworkId = ? AND IsHidden = 0) AND UserId <> ? AND (RemovedFromNetwork IS NULL OR RemovedFromNetwork = 0) AND NetworkId = ? ORDER BY LOWER(FirstName)";
                    // Values bind in placeholder order: networkId for the subquery, localUserId,
                    // then networkId for the outer filter. Null inputs are replaced with an empty
                    // string, so they compare against '' instead of binding SQL NULL.
                    return _connection.Query<NewPrivateMessageNetworkUserViewObject>( sql, networkId ?? string.Empty, localUserId ?? string.Empty, networkId ?? string.Empty ).ToList();
                }
            }
            catch ( Exception ex )
            {
                LogManager.Error( ex.Message, ex );
                return null;
            }
        }

        public List<NewPrivateGroupNetworkUserViewObject> GetUsersAvailableForNewPrivateGroup( string networkId, string localUserId )
        {
            try
            {
                lock ( _syncroot )
                {
                    // Uses the same filters without the channel subquery, so users who already
                    // have a private chat can still be added to a group.
                    var sql = "SELECT UserId, FirstName, LastName FROM " + TableName<NetworkUserRecord>() + " WHERE UserId <> ? AND (RemovedFromNetwork IS NULL OR RemovedFromNetwork = 0) AND NetworkId = ? ORDER BY LOWER(FirstName)";
                    // Only two placeholders here, so the order is localUserId then networkId.
                    return _connection.Query<NewPrivateGroupNetworkUserViewObject>( sql, localUserId ?? string.Empty, networkId ?? string.Empty ).ToList();
                }
            }
            catch ( Exception ex )
            {
                LogManager.Error( ex.Message, ex );
                return null;
            }
        }
    }
}
