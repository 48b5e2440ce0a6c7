/*
 * Looks up stored channels of six kinds by local id or by server channel id, where each kind has
 * its own table and its own repository. A lookup first runs a UNION query across all six tables to
 * find which table holds the id. It maps the returned tag to a channel type, then asks that type's
 * repository for the object. The lookups run under the SyncRoot lock taken from the same
 * connection, and a thread that already holds it can take it again, so GetByServerChannelId can
 * call the type lookup while holding it. The lookup and listing methods log failures and return
 * null rather than throw.
 */
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels {
    public class ChannelSqlDataView : ChannelDataView
    {
        private readonly PrivateUserChannelRepository _privateUserChannelRepository;

        private readonly SyncChannelRepository _syncChannelRepository;
        
        private readonly PrivateMessageChannelRepository _privateMessageChannelRepository;
        
        private readonly PrivateGroupChannelRepository _privateGroupChannelRepository;
        
        private readonly PublicGroupChannelRepository _publicGroupChannelRepository;
        
        private readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        
        /// <summary>
        /// Connection and lock both come from the one IDatabaseConnection, so locking _syncroot
        /// serializes use of this connection with any code that locks the same SyncRoot.
        /// </summary>
        private readonly SQLite.SQLiteConnection _connection;

        private readonly object _syncroot;

        /// <summary>
        /// Holds the channel last returned by GetByServerChannelId, or null when that lookup found
        /// nothing; DeleteChannel clears it. In this class it is only written and compared, never
        /// returned.
        /// </summary>
        private Channel _lastchannel;

        public ChannelSqlDataView(IDatabaseConnection connection, PrivateUserChannelRepository privateUserChannelRepository, SyncChannelRepository syncChannelRepository, PrivateMessageChannelRepository privateMessageChannelRepository, PrivateGroupChannelRepository privateGroupChannelRepository, PublicGroupChannelRepository publicGroupChannelRepository, PatientGroupChannelRepository patientGroupChannelRepository) {
            _privateUserChannelRepository = privateUserChannelRepository;
            _syncChannelRepository = syncChannelRepository;
            _privateMessageChannelRepository = privateMessageChannelRepository;
            _privateGroupChannelRepository = privateGroupChannelRepository;
            _publicGroupChannelRepository = publicGroupChannelRepository;
            _patientGroupChannelRepository = patientGroupChannelRepository;
            _connection = connection.Connection;
            _syncroot = connection.SyncRoot;
            _lastchannel = null;
        }

        /// <summary>
        /// Resolves the type first and dispatches to exactly one repository. An id found in no
        /// table, or a failed type lookup (which itself returns null), yields null and resets the
        /// cached channel.
        /// </summary>
        public Channel GetByServerChannelId(string serverChannelId) {
            try {
                lock (_syncroot) {
                    // The nested call takes _syncroot again on the same thread; C# locks are
                    // reentrant for their owner, so this does not deadlock.
                    var t = GetChannelTypeByServerChannelId(serverChannelId);

                    if (t == typeof(PrivateUserChannel)) {
                        _lastchannel = _privateUserChannelRepository.GetByServerId(serverChannelId);
                        return _lastchannel;
                    }

                    if (t == typeof(SyncChannel)) {
                        _lastchannel = _syncChannelRepository.GetByServerId(serverChannelId);
                        return _lastchannel;
                    }

                    if (t == typeof(PrivateMessageChannel)) {
                        _lastchannel = _privateMessageChannelRepository.GetByServerId(serverChannelId);
                        return _lastchannel;
                    }

                    if (t == typeof(PrivateGroupChannel)) {
                        _lastchannel = _privateGroupChannelRepository.GetByServerId(serverChannelId);
                        return _lastchannel;
                    }

                    if (t == typeof(PublicGroupChannel)) {
                        _lastchannel = _publicGroupChannelRepository.GetByServerId(serverChannelId);
                        return _lastchannel;
                    }

                    if (t == typeof(PatientGroupChannel)) {
                        _lastchannel = _patientGroupChannelRepository.GetByServerId(serverChannelId);
                        return _lastchannel;
                    }

                    _lastchannel = null;
                    return null;
                }
            }
            catch(Exception e) {
                // Any exception from the type lookup or a repository becomes null here, so a
                // caller cannot tell a failure from a channel that does not exist.
                LogManager.Error(e.Message, e, null);
                return null;
            }
            
        }

        /// <summary>
        /// Same dispatch as GetByServerChannelId but keyed on the local Id column, and it leaves
        /// the cached channel untouched.
        /// </summary>
        public Channel GetById(string channelId) {
            try {
                lock (_syncroot) {
                    var type = GetChannelTypeById(channelId);

                    if (type == typeof(PrivateUserChannel)) {
                        return _privateUserChannelRepository.GetById(channelId);
                    }

                    if (type == typeof(SyncChannel)) {
                        return _syncChannelRepository.GetById(channelId);
                    }

                    if (type == typeof(PrivateMessageChannel)) {
                        return _privateMessageChannelRepository.GetById(channelId);
                    }

                    if (type == typeof(PrivateGroupChannel)) {
                        return _privateGroupChannelRepository.GetById(channelId);
                    }

                    if (type == typeof(PublicGroupChannel)) {
                        return _publicGroupChannelRepository.GetById(channelId);
                    }

                    if (type == typeof(PatientGroupChannel)) {
                        return _patientGroupChannelRepository.GetById(channelId);
                    }

                    return null;
                }
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                return null;
            }
        }

        public Type GetChannelTypeById(string channelId) {
            try {
                lock (_syncroot) {
                    // Each branch yields its fixed tag only when its table has a row with this Id.
                    // UNION drops duplicate rows, and ExecuteScalar reads the first column of the
                    // first row. If an id were present in two tables, two tags would come back,
                    // and with no ORDER BY the query does not fix which one is read.
                    string sql = "SELECT 'PUBLIC_GROUP' from PublicGroupChannel WHERE Id = ? " +
                             "UNION SELECT 'PRIVATE_GROUP' from PrivateGroupChannel WHERE Id = ? " +
                             "UNION SELECT 'PATIENT_GROUP' from PatientGroupChannel WHERE Id = ? " +
                             "UNION SELECT 'PRIVATE_MESSAGE' from PrivateMessageChannel WHERE Id = ? " +
                             "UNION SELECT 'PRIVATE_USER' from PrivateUserChannel WHERE Id = ? " +
                             "UNION SELECT 'SYNC' from SyncChannel WHERE Id = ?";
                    // The values bind by position to the six ? marks, one copy of channelId for
                    // each table's condition.
                    var type = _connection.ExecuteScalar<string>(sql, new[] {
                        channelId,
                        channelId,
                        channelId,
                        channelId,
                        channelId, 
                        channelId
                    });
                    // The tags must match the literals in the SQL exactly; any other value,
                    // including no row at all, falls to default and returns null.
                    switch (type) {
                        case "PUBLIC_GROUP":
                            return typeof(PublicGroupChannel);
                        case "PRIVATE_GROUP":
                            return typeof(PrivateGroupChannel);
                        case "PATIENT_GROUP":
                            return typeof(PatientGroupChannel);
                        case "PRIVATE_MESSAGE":
                            return typeof(PrivateMessageChannel);
                        case "PRIVATE_USER":
                            return typeof(PrivateUserChannel);
                        case "SYNC":
                            return typeof(SyncChannel);
                        default:
                            return null;
                    }
                }
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                return null;
            }
        }

        public Type GetChannelTypeByServerChannelId(string serverChannelId) {
            try {
                lock (_syncroot) {
                    // Private group and patient group channels match on any of three server ids
                    // (channel, acknowledgement, broadcast), and private message channels match on
                    // two. An acknowledgement or broadcast id therefore resolves to the same type
                    // as the channel's own id; for example, a broadcast id stored in
                    // PrivateGroupChannel yields PRIVATE_GROUP.
                    string sql = "SELECT 'PUBLIC_GROUP' from PublicGroupChannel WHERE ServerChannelId = ? " +
                                 "UNION SELECT 'PRIVATE_GROUP' from PrivateGroupChannel WHERE (ServerChannelId = ?  OR ServerAcknowledgementChannelId = ?  OR ServerBroadcastChannelId = ?) " +
                                 "UNION SELECT 'PATIENT_GROUP' from PatientGroupChannel WHERE (ServerChannelId = ?  OR ServerAcknowledgementChannelId = ?  OR ServerBroadcastChannelId = ?)  " +
                                 "UNION SELECT 'PRIVATE_MESSAGE' from PrivateMessageChannel WHERE (ServerChannelId = ? OR ServerAcknowledgementChannelId = ?) " +
                                 "UNION SELECT 'PRIVATE_USER' from PrivateUserChannel WHERE ServerChannelId = ? " +
                                 "UNION SELECT 'SYNC' from SyncChannel WHERE ServerChannelId = ?";
                    // Every bound value is the same server id, so positional binding only needs
                    // each ? mark to receive one.
                    var type = _connection.ExecuteScalar<string>(sql, new[] {
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId, 
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId, 
                        serverChannelId
                    });

                    switch (type) {
                        case "PUBLIC_GROUP":
                            return typeof(PublicGroupChannel);
                        case "PRIVATE_GROUP":
                            return typeof(PrivateGroupChannel);
                        case "PATIENT_GROUP":
                            return typeof(PatientGroupChannel);
                        case "PRIVATE_MESSAGE":
                            return typeof(PrivateMessageChannel);
                        case "PRIVATE_USER":
                            return typeof(PrivateUserChannel);
                        case "SYNC":
                            return typeof(SyncChannel);
                        default:
                            return null;
                    }
                }
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                return null;
            }
            
            
        }

        /// <summary>
        /// Returns the EncryptionKey of the row that matches the server id, using the same column
        /// rules as the type lookup; the private message acknowledgement id gets its own SELECT.
        /// UNION collapses equal keys, so several matches that share one key still give that key.
        /// No match yields null, and errors are logged and give null.
        /// </summary>
        public string GetChannelEncryptionKeyByServerChannelId(string serverChannelId) {
            try {
                lock (_syncroot) {
                    string sql = "SELECT EncryptionKey from PublicGroupChannel WHERE ServerChannelId = ? " +
                                 "UNION SELECT EncryptionKey from PrivateGroupChannel WHERE (ServerChannelId = ? OR ServerAcknowledgementChannelId = ? OR ServerBroadcastChannelId = ?) " +
                                 "UNION SELECT EncryptionKey from PatientGroupChannel WHERE (ServerChannelId = ? OR ServerAcknowledgementChannelId = ? OR ServerBroadcastChannelId = ?) " +
                                 "UNION SELECT EncryptionKey from PrivateMessageChannel WHERE ServerChannelId = ? " +
                                 "UNION SELECT EncryptionKey from PrivateMessageChannel WHERE ServerAcknowledgementChannelId = ? " +
                                 "UNION SELECT EncryptionKey from PrivateUserChannel WHERE ServerChannelId = ? " +
                                 "UNION SELECT EncryptionKey from SyncChannel WHERE ServerChannelId = ?";


                    // Eleven ? marks, eleven copies of the id, bound in order.
                    var encryptionKey = _connection.ExecuteScalar<string>(sql, new[] {
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId,
                        serverChannelId, 
                        serverChannelId,
                        serverChannelId
                    });
                    return encryptionKey; 
                }
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                return null;
            }
        }

        /// <summary>
        /// Concatenates every channel from the six repositories in a fixed order: private group,
        /// private message, sync, private user, public group, patient group. These calls are not
        /// wrapped in this class's lock. If any repository throws, the whole result is null, not a
        /// partial list.
        /// </summary>
        public List<Channel> GetAllChannels() {
            try {
                List<Channel> list = new List<Channel>();

                list.AddRange(_privateGroupChannelRepository.GetAll());
                list.AddRange(_privateMessageChannelRepository.GetAll());
                list.AddRange(_syncChannelRepository.GetAll());
                list.AddRange(_privateUserChannelRepository.GetAll());
                list.AddRange(_publicGroupChannelRepository.GetAll());
                list.AddRange(_patientGroupChannelRepository.GetAll());

                return list;
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                return null;
            }
        }

        /// <summary>
        /// Uses the same order as GetAllChannels. Private group, private message and patient group
        /// channels are kept only in their EstablishedAndInitialized state, while sync, private
        /// user and public group channels are all included with no state check.
        /// </summary>
        public List<Channel> GetAllInitializedChannels() {
            try {
                List<Channel> list = new List<Channel>();

                list.AddRange(_privateGroupChannelRepository.GetAll().Where(n => n.State == PrivateGroupChannel.PrivateGroupChannelState.EstablishedAndInitialized));
                list.AddRange(_privateMessageChannelRepository.GetAll().Where(n => n.State == PrivateMessageChannel.PrivateMessageChannelState.EstablishedAndInitialized));
                list.AddRange(_syncChannelRepository.GetAll());
                list.AddRange(_privateUserChannelRepository.GetAll());
                list.AddRange(_publicGroupChannelRepository.GetAll());
                list.AddRange(_patientGroupChannelRepository.GetAll().Where(n => n.State == PatientGroupChannel.PatientGroupChannelState.EstablishedAndInitialized));

                return list;
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e, null);
                return null;
            }
        }

        /// <summary>
        /// sqlite-net's CreateTable creates the table for T when it is missing; exceptions are not
        /// caught here.
        /// </summary>
        protected void CheckTableExists<T>() {
            _connection.CreateTable<T>();
        }

        /// <summary>
        /// Reads the Name of the SQLite Table attribute on Y. If Y has no such attribute, the
        /// attribute lookup gives null and reading Name throws.
        /// </summary>
        public string TableName<Y>() {
            return typeof(Y).GetTypeInfo().GetCustomAttribute<SQLite.TableAttribute>().Name;
        }

        /// <summary>
        /// Only drops the cached channel when its server id matches; nothing is removed from the
        /// database, and the check runs without the lock.
        /// </summary>
        public void DeleteChannel(string serverChannelId) {
            if(_lastchannel != null && _lastchannel.ServerChannelId == serverChannelId) {
                _lastchannel = null;
            }
        }
    }
}
