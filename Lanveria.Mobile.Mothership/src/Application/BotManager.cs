/*
 * Turns bus events into bot messages. Once started, it handles SendBotMessage requests and locally
 * created private message channels: it builds a message event through the factory and publishes it
 * on the same bus. Stop removes both subscriptions.
 */
using System;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Application
{
    public class BotManager : SystemServiceBase
    {
        private readonly EventBus _eventBus;
        private readonly NetworkUserManager _networkUserManager;
        private readonly ChannelDataView _channelDataView;
        private readonly BotMessageSentEventFactory _messageFactory;
        public BotManager(BotMessageSentEventFactory messageFactory, EventBus eventBus, NetworkUserManager networkUserManager, ChannelDataView channelDataView)
        {
            _eventBus = eventBus;
            _networkUserManager = networkUserManager;
            _channelDataView = channelDataView;
            _messageFactory = messageFactory;
        }
        public override void Start()
        {
            try
            {
                if (Started)
                {
                    return;
                }
                // Both calls pass the overloaded Handler, and the type argument picks which
                // overload is bound.
                _eventBus.Subscribe<PrivateMessageChannelCreatedLocally>(Handler);
                _eventBus.Subscribe<SendBotMessage>(Handler);
                
                Started = true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// Stop does not check Started; it unsubscribes both handlers and clears Started, so a
        /// later Start subscribes them again.
        /// </summary>
        public override void Stop()
        {
            try
            {
                _eventBus.Unsubscribe<PrivateMessageChannelCreatedLocally>(Handler);
                _eventBus.Unsubscribe<SendBotMessage>(Handler);
                Started = false;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }
        private void Handler(SendBotMessage e)
        {
            try
            {
                // A request built with UsingChannelId uses its ChannelId directly. One built with
                // UsingServerChannelId has a null ChannelId, so the server channel id is resolved
                // to a local channel and its Id is used. If that lookup throws, nothing is
                // published and the error is logged.
                var channelId = e.ChannelId ?? _channelDataView.GetByServerChannelId(e.ServerChannelId).Id;
                var eventData = _messageFactory.Get(e.NetworkId, channelId, e.Message);
                _eventBus.Publish(eventData);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// Being async void, this returns to the bus at the first await, so its exceptions are
        /// caught here because no caller can observe them.
        /// </summary>
        private async void Handler(PrivateMessageChannelCreatedLocally e)
        {
            try
            {
                // Channels created without SendBot trigger no handle lookup and no message.
                if (e.SendBot)
                {
                    var handle = await _networkUserManager.GetUserHandleWithServerLookup(e.NetworkId, e.CounterPartyUserId);
                    // The published text is "You are talking to " followed by the handle returned
                    // by the lookup.
                    var eventData = _messageFactory.Get(e.NetworkId, e.ChannelId, $"You are talking to {handle}");
                    _eventBus.Publish(eventData);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// Outside this class, values can only be set through the two factory methods because the
    /// setters are private, and each method sets only one of ChannelId and ServerChannelId.
    /// </summary>
    public class SendBotMessage
    {
        public static SendBotMessage UsingChannelId(string networkId, string channelId, string message)
        {
            return new SendBotMessage
            {
                NetworkId = networkId,
                ChannelId = channelId,
                Message = message
            };
        }
        public static SendBotMessage UsingServerChannelId(string networkId, string serverChannelId, string message)
        {
            return new SendBotMessage
            {
                NetworkId = networkId,
                ServerChannelId = serverChannelId,
                Message = message
            };
        }
        public string NetworkId { get; private set; }
        public string ChannelId { get; private set; }
        public string ServerChannelId { get; private set; }
        public string Message { get; private set; }
    }
}
