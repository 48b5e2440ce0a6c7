/*
 * Makes sure each network in the security context, and the global user channel, has a stored sync
 * channel and private user channel. Start creates the global user channel.
 * InitializeServerChannels, called separately, fetches one server time token and uses it for every
 * network's channels. Each save first looks up the channel by network ID and leaves an existing
 * one untouched, so repeated calls create nothing new. Only a newly created sync channel publishes
 * ChannelEstablished on the event bus.
 */
using System;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Application
{
    public class ServerChannelManager : SystemServiceBase
    {
        private readonly EventBus _systemEventBus;
        private readonly SyncChannelRepository _syncChannelRepository;
        private readonly PrivateUserChannelRepository _privateUserChannelRepository;
        private readonly SecurityContext _securityContext;
        private readonly AppConfigRepository _appConfigRepository;

        public ServerChannelManager(
            EventBus systemEventBus,
            SyncChannelRepository syncChannelRepository,
            PrivateUserChannelRepository privateUserChannelRepository,
            SecurityContext securityContext,
            AppConfigRepository appConfigRepository)
        {
            _systemEventBus = systemEventBus;
            _syncChannelRepository = syncChannelRepository;
            _privateUserChannelRepository = privateUserChannelRepository;
            _securityContext = securityContext;
            _appConfigRepository = appConfigRepository;
        }

        /// <summary>
        /// InitializeGlobalChannels runs on every call, before base.Start checks Started. A second
        /// Start repeats the lookup but finds the existing channel.
        /// </summary>
        public override void Start()
        {
            InitializeGlobalChannels();

            base.Start();
        }
        
        /// <summary>
        /// This is async void: the caller cannot await it, and it may still be running when the
        /// call returns. Failures from the token fetch or from a sync-channel save are logged here.
        /// </summary>
        public async void InitializeServerChannels()
        {
            try
            {
                var currentTimeToken = await Ioc.Get<TimeTokenProvider>().GetCurrentTimeToken();
                foreach (var networkContext in _securityContext.Networks)
                {
                    SaveSyncChannelForNetworkIfNotExisting(
                        networkContext.NetworkId,
                        networkContext.SyncChannelId,
                        networkContext.SyncChannelEncryptionKey,
                        currentTimeToken);

                    // A token is passed here, so the ?? in SaveUserChannelForNetworkIfNotExisting
                    // never reaches its await, and the save finishes before this call returns. Its
                    // errors are logged inside that method, not here.
                    SaveUserChannelForNetworkIfNotExisting(
                        networkContext.NetworkId,
                        networkContext.PrivateChannelId,
                        networkContext.PrivateChannelEncryptionKey,
                        currentTimeToken);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
        
        public void InitializeGlobalChannels()
        {
            try
            {
                // Skipped unless both the ID and the key are set. The channel is stored under the
                // literal network ID "global".
                if(_securityContext.GlobalUserChannelId != null && _securityContext.GlobalUserChannelEncryptionKey != null) {
                    SaveUserChannelForNetworkIfNotExisting(
                        "global",
                        _securityContext.GlobalUserChannelId,
                        _securityContext.GlobalUserChannelEncryptionKey);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Does nothing if a sync channel already exists for the network. Otherwise it stores a new
        /// one with a fresh ShortGuid ID and both time-token fields set to currentTimeToken, then
        /// announces it. Exceptions are not caught here and reach the caller.
        /// </summary>
        public void SaveSyncChannelForNetworkIfNotExisting(
            string networkId,
            string syncChannelId,
            string syncChannelEncryptionKey,
            long currentTimeToken)
        {
            var existingSyncChannel = _syncChannelRepository.GetByNetwork(networkId);
            if (existingSyncChannel != null)
            {
                return;
            }

            var channel = new SyncChannel(
                    existingSyncChannel?.Id ?? ShortGuid.NewGuid(),
                    networkId,
                    syncChannelId,
                    syncChannelEncryptionKey,
                    currentTimeToken,
                    currentTimeToken);

            _syncChannelRepository.Save(channel);

            if (existingSyncChannel == null)
            {
                _systemEventBus.Publish(new ChannelEstablished(channel.ServerChannelId));
            }
        }
        
        /// <summary>
        /// With no token given, as for the global channel, fetches the current token from the
        /// server provider, so the method finishes asynchronously. Being async void, its callers
        /// cannot wait for it. Errors are logged, not thrown.
        /// </summary>
        private async void SaveUserChannelForNetworkIfNotExisting(
            string networkId,
            string privateUserChannelId,
            string privateUserChannelEncryptionKey,
            long? currentTimeToken = null)
        {
            try
            {
                var existinguserNotificationChannel = _privateUserChannelRepository.GetByNetwork(networkId);
                if (existinguserNotificationChannel != null)
                {
                    return;
                }

                var tokenFromServer = currentTimeToken ?? await Ioc.Get<TimeTokenProvider>().GetCurrentTimeToken();

                var channel = new PrivateUserChannel(
                        existinguserNotificationChannel?.Id ?? ShortGuid.NewGuid(),
                        networkId,
                        privateUserChannelId,
                        privateUserChannelEncryptionKey,
                        tokenFromServer,
                        tokenFromServer);

                _privateUserChannelRepository.Save(channel);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
