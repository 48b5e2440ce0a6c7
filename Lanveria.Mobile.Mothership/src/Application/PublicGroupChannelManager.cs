/*
 * Keeps the locally stored public group channels in step with the server for each network. Start
 * subscribes handlers for three event bus events. An opened channel is created or updated and then
 * announced. A member-joined event stores a permission map. A message for an unknown channel
 * triggers a per-network fetch of the public group list. Each fetch decodes the server response
 * with the user's keys for that network and saves groups through AddGroupIfNotExisting, which also
 * publishes the establishment events.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.Mothership.Application.EventManagement;

namespace Lanveria.Mobile.Mothership.Application
{
    public class PublicGroupChannelManager : SystemServiceBase
    {
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly PublicGroupChannelRepository _publicGroupChannelRepository;
        private readonly SecurityContext _securityContext;
        private readonly ApiClient _apiClient;
        private readonly NetworkRepository _networkRepository;
        /// <summary>
        /// Supplies the time token stamped on groups fetched from the server.
        /// </summary>
        private readonly TimeTokenProvider _timeTokenProvider;

        public PublicGroupChannelManager(
            EventBus eventBus,
            AppConfigRepository appConfigRepository,
            PublicGroupChannelRepository publicGroupChannelRepository,
            SecurityContext securityContext,
            ApiClient apiClient,
            NetworkRepository networkRepository,
            TimeTokenProvider timeTokenProvider)
        {
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
            _publicGroupChannelRepository = publicGroupChannelRepository;
            _securityContext = securityContext;
            _apiClient = apiClient;
            _networkRepository = networkRepository;
            _timeTokenProvider = timeTokenProvider;
        }

        /// <summary>
        /// The Started flag makes repeated calls return early, so each handler is subscribed once;
        /// if a subscription throws, the error is logged and Started stays as it was.
        /// </summary>
        public override void Start()
        {
            try
            {

                if (Started)
                {
                    return;
                }

                _eventBus.Subscribe<PublicGroupChannelOpened>(Handler);

                _eventBus.Subscribe<PublicGroupMemberJoined>(Handler);

                _eventBus.Subscribe<PublicGroupUnknownChannel>(Handler);

                Started = true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Unsubscribes all three handlers without checking Started, then clears the flag so a
        /// later Start subscribes again.
        /// </summary>
        public override void Stop()
        {
            try
            {
                _eventBus.Unsubscribe<PublicGroupChannelOpened>(Handler);
                _eventBus.Unsubscribe<PublicGroupUnknownChannel>(Handler);
                _eventBus.Unsubscribe<PublicGroupMemberJoined>(Handler);
                Started = false;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Only the four channel message event types lead to a fetch. Networks are tried in
        /// repository order, and FetchAllGroupsFromServer catches its own exceptions and returns
        /// false on failure.
        /// </summary>
        private async void Handler(PublicGroupUnknownChannel evt)
        {       
        if(evt.MessageType == typeof(ChannelTextMessageArrived) 
            || evt.MessageType == typeof(ChannelMediaMessageArrived) 
            || evt.MessageType == typeof(ChannelInteractiveMessageArrived)
            || evt.MessageType == typeof(ChannelContactSharingMessageArrived)) 
        {
            var networks = _networkRepository.GetAll();

            foreach(Network network in networks)
            {
                // True means the unknown channel was among the groups newly added for this
                // network, so the remaining networks are not queried.
                if (await FetchAllGroupsFromServer( network, evt ))
                {
                    break;
                }
            }
        }
        }

        /// <summary>
        /// The returned channel is discarded; the useful work is the saving and publishing inside
        /// ChannelEstablishedOnServer.
        /// </summary>
        private void Handler( PublicGroupChannelOpened eventNotification )
        {
            ChannelEstablishedOnServer( eventNotification );
        }

        /// <summary>
        /// Updates the stored channel with this server id, or creates one with a new local id and
        /// both time tokens set to the server creation token. Name, topic and key always come from
        /// the event. Returns null after logging and reporting to Sentry if any step throws.
        /// </summary>
        private PublicGroupChannel ChannelEstablishedOnServer(PublicGroupChannelOpened evt)
        {
            try
            {
                var channel = _publicGroupChannelRepository.GetByServerId( evt.ServerChannelId );

                var ch = channel??new PublicGroupChannel(ShortGuid.NewGuid(), evt.NetworkId, evt.ServerChannelId, evt.EncryptionKey, 
                    evt.GroupName, evt.Topic, evt.ServerCreationTimeToken, evt.ServerCreationTimeToken);

                ch.GroupName = evt.GroupName;
                ch.Topic = evt.Topic;
                ch.EncryptionKey = evt.EncryptionKey;
                _publicGroupChannelRepository.Save(ch);

                _eventBus.Publish(new PublicGroupChannelEstablished(ch.NetworkId, ch.Id, ch.ServerChannelId, ch.GroupName));

                _eventBus.Publish(new ChannelEstablished(ch.ServerChannelId));


                // The welcome bot message is posted only while the channel has no permission map,
                // such as one stored earlier by the member-joined handler.
                if( !ch.PermissionsMap.HasValue )
                {
                    _eventBus.Publish( SendBotMessage.UsingServerChannelId
                    (
                        ch.NetworkId,
                        ch.ServerChannelId,
                        $"Welcome to the {ch.GroupName} Group\n\n" +
                        $"All users in this carespace will receive broadcast messages.\n"+
                        $"* *Only administrators can post messages in this group.\n\n" +
                        $"This group is for {ch.Topic}"
                    ));
                }

                return ch;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                Sentry.SentrySdk.CaptureException(ex);
                return null;
            }
        }

        /// <summary>
        /// Stores the joined member's permission map on the channel with the event's server id; any
        /// exception is logged and swallowed, so a failed update leaves nothing saved.
        /// </summary>
        private void Handler(PublicGroupMemberJoined evt)
        {
            try
            {
                var channel = _publicGroupChannelRepository.GetByServerId( evt.ServerChannelId );
                channel.SetPermissionMap(evt.PermissionsMap);
                _publicGroupChannelRepository.Save(channel);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        
        /// <summary>
        /// Returns true only when the group with the event's server channel id was missing locally
        /// and was added by this call. An unsuccessful response or an exception yields false.
        /// </summary>
        public async Task<bool> FetchAllGroupsFromServer(Network network, PublicGroupUnknownChannel evt)
        {
            try
            {
                // The token task starts before the request and is awaited inside the loop;
                // awaiting a finished task again gives the same value, so every group added in one
                // call gets one token.
                var currentTimeToken = _timeTokenProvider.GetCurrentTimeToken();

                string content = new GetPublicGroupChannelsRequestMessage()
                {
                    NetworkId = network.NetworkId
                }.EncodeMessage();

                LogManager.Debug($"Fetching public groups for {network.NetworkName}");

                var response =
                        await _apiClient.PostAsyncWithRetry( new Uri("https://api.messaging.example/api/sync/public_groups"),
                                                            content,
                                                            3,
                                                            1000,
                                                            true,
                                                            _securityContext.ApiToken );

                if( response.IsSuccessStatusCode )
                {
                    // First throws when the security context has no entry for this network; the
                    // catch below then makes the method return false.
                    var myKeys = _securityContext.Networks.First( n => n.NetworkId == network.NetworkId ).MyKeys;
                    var groups = response.Response.DecodeArrayOfEncryptedMessages<GetPublicGroupChannelsResponseMessage>( myKeys );

                    foreach( var group in groups)
                    {
                        // Groups already stored are skipped, so they are never refreshed here,
                        // unlike in InitializeGroupsForNetwork.
                        if (_publicGroupChannelRepository.GetByServerId(group.Content.ChannelId) == null)
                        {
                            LogManager.Debug($"Adding public group {group.Content.GroupName}");
                            AddGroupIfNotExisting( group, await currentTimeToken );
                            if( group.Content.ChannelId == evt.ServerChannelId )
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }

            return false;
        }

        /// <summary>
        /// Passes every returned group to AddGroupIfNotExisting, so stored groups are rewritten
        /// with fresh server data, and reports progress through statusUpdate. Returns true for any
        /// successful response, even if some groups failed to save, and false on a failed response
        /// or exception.
        /// </summary>
        public async Task<bool> InitializeGroupsForNetwork( Network network, System.Action<string> statusUpdate )
        {
            try
            {
                var currentTimeToken = _timeTokenProvider.GetCurrentTimeToken();

                string content = new GetPublicGroupChannelsRequestMessage()
                {
                    NetworkId = network.NetworkId
                }.EncodeMessage();

                statusUpdate($"Fetching public groups for {network.NetworkName}");

                var response =
                        await _apiClient.PostAsyncWithRetry( new Uri("https://api.messaging.example/api/sync/public_groups"),
                                                            content,
                                                            3,
                                                            1000,
                                                            true,
                                                            _securityContext.ApiToken );

                if( response.IsSuccessStatusCode )
                {
                    var myKeys = _securityContext.Networks.First( n => n.NetworkId == network.NetworkId ).MyKeys;
                    var groups = response.Response.DecodeArrayOfEncryptedMessages<GetPublicGroupChannelsResponseMessage>( myKeys );

                    foreach( var group in groups)
                    {
                        statusUpdate($"Adding public group {group.Content.GroupName}");
                        AddGroupIfNotExisting( group, await currentTimeToken );
                    }
                    return true;
                }

            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            return false;
        }

        /// <summary>
        /// Whether or not a group is stored, builds and saves a new channel object and keeps only
        /// the stored local Id when there is one. The key is serialized from the response's RSA key
        /// pair, and both time tokens get currentTimeToken. Permissions come from the member entry
        /// matching the signed-in user's UserId, or 0 when none matches. Returns false after
        /// logging if anything throws.
        /// </summary>
        private bool AddGroupIfNotExisting(GetPublicGroupChannelsResponseMessage group, long currentTimeToken)
        {
            try
            {
                var existingGroup = _publicGroupChannelRepository.GetByServerId( group.Content.ChannelId );
                existingGroup = new PublicGroupChannel(
                    existingGroup?.Id??ShortGuid.NewGuid(),
                    group.Content.NetworkId,
                    group.Content.ChannelId,
                    EncryptionKey.FromRsaKeys(group.Content.ChannelPrivateKey, group.Content.ChannelPublicKey).Serialize(),
                    group.Content.GroupName,
                    group.Content.Topic,
                    currentTimeToken,
                    currentTimeToken,
                    group.Content.Members.FirstOrDefault( n => n.UserId == _securityContext.UserId )?.Permissions ?? 0
                );
                _publicGroupChannelRepository.Save( existingGroup );
                // Published only after the save, so the channel is already stored when listeners
                // receive these events.
                _eventBus.Publish(new PublicGroupChannelEstablished(existingGroup.NetworkId, existingGroup.Id, existingGroup.ServerChannelId, existingGroup.GroupName));
                _eventBus.Publish(new ChannelEstablished(existingGroup.ServerChannelId));
                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }
    }
}
