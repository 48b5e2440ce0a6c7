/*
 * Serves read-only summaries of private message channels from the local database. Each summary
 * carries the network, the local id, the counterparty user, the unread flag and a visibility flag.
 * Lookups by network, by server channel id or by local id hold _syncroot while they use the
 * inherited connection. Exceptions are logged and come back as null.
 */
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PrivateMessageChannelSqlDataView : SqlDataViewBase, PrivateMessageChannelDataView
    {
        private readonly SecurityContext _securityContext;

        public PrivateMessageChannelSqlDataView(SecurityContext securityContext, IDatabaseConnection connection) :
            base(connection)
        {
            _securityContext = securityContext;
        }

        /// <summary>
        /// Each view's network is the networkId argument, which equals the record's NetworkId
        /// because of the filter. Visibility is the inverse of IsHidden, so a hidden channel gets
        /// false.
        /// </summary>
        public List<PrivateMessageChannelBasicView> GetAllChannelsForNetwork(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    // The ToList before Select finishes reading the records, so the views are
                    // built from loaded records; no matching rows give an empty list, and only a
                    // failure gives null.
                    return _connection.Table<PrivateMessageChannelRecord>().Where(n => n.NetworkId == networkId).ToList()
                        .Select(n =>
                        {
                            return new PrivateMessageChannelBasicView(networkId, n.Id, n.CounterPartyUserId,
                                n.HasUnreadMessages, !n.IsHidden);
                        }).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public PrivateMessageChannelBasicView GetByServerId(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // First throws when nothing matches, so a missing channel reaches the catch
                    // and comes back as null after an error is logged.
                    var record = _connection.Table<PrivateMessageChannelRecord>().First(n =>
                        n.ServerChannelId == serverChannelId);
                    return new PrivateMessageChannelBasicView(record.NetworkId, record.Id, record.CounterPartyUserId,
                        record.HasUnreadMessages,
                        !record.IsHidden);
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Builds the view the same way as GetByServerId but keys on the local Id; an unknown id is
        /// logged as an error and returns null.
        /// </summary>
        public PrivateMessageChannelBasicView GetById(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Table<PrivateMessageChannelRecord>().First(n =>
                        n.Id == channelId);
                    return new PrivateMessageChannelBasicView(record.NetworkId, record.Id, record.CounterPartyUserId,
                        record.HasUnreadMessages,
                        !record.IsHidden);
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
