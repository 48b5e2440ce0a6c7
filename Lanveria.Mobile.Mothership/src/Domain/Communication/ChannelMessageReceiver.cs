/*
 * Turns raw PubNub messages into application events. ReceiveMessage handles live messages one at a
 * time under a static semaphore that every instance shares. It decodes each message, reports an
 * unknown channel, records the time token on the matching active channel and forwards successful
 * decodes through ChannelMessageForwarder. ReceiveHistory decodes a batch and groups chat and
 * group broadcast messages into history events. It then forwards each message left in the success
 * list and records the highest time token for the channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
	public class ChannelMessageReceiver
	{
		private readonly EventBus _eventBus;
		private ChannelMessageDecoder _channelMessageDecoder;
		private ChannelMessageForwarder _channelMessageForwarder;
		private readonly ActiveChannels _activeChannels;
		/// <summary>
		/// Ids already reported as unknown channels; the class only ever adds to this list, so each
		/// id raises its creation event at most once per instance.
		/// </summary>
		private List<string> CheckChannelList = new List<string>();
		public ChannelMessageReceiver(EventBus eventBus, ChannelMessageDecoder channelMessageDecoder, ChannelMessageForwarder channelMessageForwarder, ActiveChannels activeChannels)
		{
			_eventBus = eventBus;
			_channelMessageDecoder = channelMessageDecoder;
			_channelMessageForwarder = channelMessageForwarder;
			_activeChannels = activeChannels;
		}

		/// <summary>
		/// Does nothing when no active channel has this id.
		/// </summary>
		void CaptureTimeToken(string serverChannelId, long value)
		{
			_activeChannels.FirstOrDefault(n => n.ServerChannelId == serverChannelId)?.SetTimeToken(value);
		}

		private bool CheckChannelInList(string ServerChannelId)
		{
			return CheckChannelList.FirstOrDefault(x => x == ServerChannelId) != null ? true : false;
		}

		private void HandleMessageWithUnknownChannel(PubNubMessage message)
		{
			try
			{
				LogManager.Debug("Handling message with unknown channel " + message.ServerChannelId);
				var messageType = message.MessageContent.GetMessageType();
				// A joined-network response publishes NewNetworkAvailable whatever the channel is,
				// and its id is not recorded in the list.
				if (messageType == typeof(JoinedToNewNetworkResponseMessage))
				{
					_eventBus.Publish(new NewNetworkAvailable());
					return;
				}

				// The same unknown channel may be reported several times; publish its creation event only once.
				if (CheckChannelInList(message.ServerChannelId))
					return;
				// The text before the first dot picks the event, e.g. "p2p.abc" gives "p2p" and a
				// PrivateUnknownChannel. Any other prefix publishes nothing and is not recorded,
				// so later messages on that id come back here.
				switch (message.ServerChannelId.Split('.')[0])
				{
					case "patient":
						CheckChannelList.Add(message.ServerChannelId);
						_eventBus.Publish(new PatientGroupUnknownChannel()
						{
							ServerChannelId = message.ServerChannelId,
							TimeToken = message.TimeToken,
							MessageType = messageType
						});
						break;
					case "p2p":
						CheckChannelList.Add(message.ServerChannelId);
						_eventBus.Publish(new PrivateUnknownChannel()
						{
							ServerChannelId = message.ServerChannelId,
							TimeToken = message.TimeToken,
							MessageType = messageType
						});
						break;
					case "brd":
						CheckChannelList.Add(message.ServerChannelId);
						_eventBus.Publish(new PublicGroupUnknownChannel()
						{
							ServerChannelId = message.ServerChannelId,
							TimeToken = message.TimeToken,
							MessageType = messageType
						});
						break;
					case "grp":
						CheckChannelList.Add(message.ServerChannelId);

						_eventBus.Publish(new PrivateGroupUnknownChannel()
						{
							ServerChannelId = message.ServerChannelId,
							TimeToken = message.TimeToken,
							MessageType = messageType
						});
						break;
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		/// <summary>
		/// Static, so live messages from every receiver instance are decoded and forwarded strictly
		/// one after another.
		/// </summary>
		private static readonly SemaphoreSlim _receiveSyncRoot = new SemaphoreSlim(1, 1);

		/// <summary>
		/// async void means callers cannot await this or observe its exceptions, so every failure
		/// has to be caught and logged in here.
		/// </summary>
		public async void ReceiveMessage(PubNubMessage message)
		{
			try
			{
				await _receiveSyncRoot.WaitAsync();

				var decodedResult = await _channelMessageDecoder.DecodePubnubMessage(message);

				if (decodedResult.Result == ChannelMessageDecoder.DecodeResults.UnknownChannel)
				{
					HandleMessageWithUnknownChannel(message);
				}

				// Runs even when decoding failed or the channel was unknown. TimeToken is
				// nullable, and a null value throws here and lands in the catch, so the message is
				// not forwarded.
				CaptureTimeToken(message.ServerChannelId, message.TimeToken.Value);

				if (decodedResult.Result == ChannelMessageDecoder.DecodeResults.Success)
				{
					_channelMessageForwarder.ForwardMessageAsEvent(decodedResult.Message.MessageType,
						decodedResult.Message.Content);
				}
			}
			catch (Exception ex)
			{
				LogManager.Warning(ex.Message);
				LogManager.Warning("Message could not be decoded: " + message.MessageContent);
				return;
			}
			finally
			{
				_receiveSyncRoot.Release();
			}
		}

		/// <summary>
		/// Not guarded by the receive semaphore. isReload is passed on to the decoder for each
		/// message.
		/// </summary>
		public async void ReceiveHistory(string serverChannelId, List<PubNubMessage> pubNubMessages,
			bool isReload = false)
		{
			try
			{
				// An empty batch returns before any time token is captured.
				if (!pubNubMessages.Any())
					return;

				LogManager.Debug($"ChannelMessageReceiver receiving history for {pubNubMessages.First().ServerChannelId}, total messages = {pubNubMessages.Count}");
				var receivedMessages = new List<ChannelMessageDecoder.DecodeResponse>();
				foreach (var message in pubNubMessages)
				{
					var decodedM = await _channelMessageDecoder.DecodePubnubMessage(message, isReload);
					receivedMessages.Add(decodedM);
				}

				// Null decode responses are tolerated and just left out.
				var success = receivedMessages.Where(n => n != null && n.Result == ChannelMessageDecoder.DecodeResults.Success)
					.Select(n => n.Message).ToList();

				LogManager.Debug($"ChannelMessageReceiver decoded {success.Count} history messages succesfully for {pubNubMessages.First().ServerChannelId}");

				if (!receivedMessages.Any())
					return;

				// The maximum covers every response that carries a message, and a missing one
				// counts as 0, e.g. tokens 10, none and 25 give 25.
				var latestTimeToken = receivedMessages.Max(n => n.Message?.TimeToken ?? 0);
				// Text, media, interactive, contact and delete messages are bundled into one
				// ChannelHistoryMessagesResponse instead of one event per message.
				if (success.HasMessagesOfType<ChannelTextMessageRequest, ChannelMediaMessageRequest,
					ChannelInteractiveMessageResponseMessage, ChannelContactSharingMessageRequest, ChannelDeleteMessageRequest>())
				{
					_channelMessageForwarder.ForwardMessageAsEvent(typeof(ChannelHistoryMessagesResponse),
						new ChannelHistoryMessagesResponse(serverChannelId,
							success.RemoveMessagesOfTypes<
									ChannelTextMessageRequest, ChannelMediaMessageRequest, ChannelInteractiveMessageResponseMessage,ChannelContactSharingMessageRequest,ChannelDeleteMessageRequest>()
								.Select(n => _channelMessageForwarder.TranslateMessageToEvent(n.MessageType, n.Content))
								.ToList()));
				}

				if (success.HasMessagesOfType<PrivateGroupResponseMessage>())
				{
					_channelMessageForwarder.ForwardMessageAsEvent(typeof(PrivateGroupBroadcastHistoryResponse),
						new PrivateGroupBroadcastHistoryResponse(serverChannelId,
							success.RemoveMessagesOfType<PrivateGroupResponseMessage>().Select(n =>
									_channelMessageForwarder.TranslateMessageToEvent(n.MessageType, n.Content))
								.ToList()));
				}
				
				if (success.HasMessagesOfType<PatientGroupResponseMessage>())
				{
					_channelMessageForwarder.ForwardMessageAsEvent(typeof(PatientGroupBroadcastHistoryResponse),
						new PatientGroupBroadcastHistoryResponse(serverChannelId,
							success.RemoveMessagesOfType<PatientGroupResponseMessage>().Select(n =>
									_channelMessageForwarder.TranslateMessageToEvent(n.MessageType, n.Content))
								.ToList()));
				}


				success.ForEach(m => _channelMessageForwarder.ForwardMessageAsEvent(m.MessageType, m.Content));

				// The token is recorded only after forwarding finishes and uses the channel id
				// passed in, not the ids on the messages.
				CaptureTimeToken(serverChannelId, latestTimeToken);
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}
	}
}
