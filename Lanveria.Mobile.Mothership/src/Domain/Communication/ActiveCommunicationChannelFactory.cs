/*
 * Builds the list of ActiveCommunicationChannel entries, each naming a server channel id, the time
 * token to resume from and a channel type. BootstrapChannels reads every initialized channel from
 * ChannelDataView, keeps those with a ServerChannelId and adds entries kind by kind, while
 * BootstrapChannel does the same for one channel. Every Add helper skips a null id or an id
 * already in the list. Each helper picks the start token as the larger of the last retrieval token
 * in PubNubChannelTimeTokenRepository and a creation token on the channel, and passes the
 * repository into the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
	public class ActiveCommunicationChannelFactory
	{
		private readonly ChannelDataView _channelDataView;
		private readonly PubNubChannelTimeTokenRepository _pubNubChannelTimeTokenRepository;

		public ActiveCommunicationChannelFactory(ChannelDataView channelDataView,
		                                         PubNubChannelTimeTokenRepository pubNubChannelTimeTokenRepository)
		{
			_channelDataView = channelDataView;
			_pubNubChannelTimeTokenRepository = pubNubChannelTimeTokenRepository;
		}

		public List<ActiveCommunicationChannel> BootstrapChannels()
		{
			try
			{
				var activeChannels = new List<ActiveCommunicationChannel>();
				var channels = _channelDataView.GetAllInitializedChannels();
				// Channels without a server id have nothing to subscribe to yet, so they are
				// dropped before any entries are built.
				channels = channels.Where(n => n.ServerChannelId != null).ToList();

				// The Add helpers skip an id that is already listed, so the order of these loops
				// decides which type and start token an id keeps if two channels report the same
				// id.
				foreach (var channel in channels.OfType<PrivateMessageChannel>())
				{
					AddMessageChannel(activeChannels, channel);
					AddAckChannel(activeChannels, channel);
				}

				// Sync and server channels both go through AddServerChannel, so they start from
				// the local creation token rather than the server one.
				foreach (var channel in channels.OfType<SyncChannel>())
				{
					AddServerChannel(activeChannels, channel);
				}

				foreach (var channel in channels.OfType<ServerChannel>())
				{
					AddServerChannel(activeChannels, channel);
				}

				foreach (var channel in channels.OfType<PrivateGroupChannel>())
				{
					AddMessageChannel(activeChannels, channel);
					AddAckChannel(activeChannels, channel);
					AddBroadcastChannel(activeChannels, channel);
				}

				foreach (var channel in channels.OfType<PatientGroupChannel>())
				{
					AddMessageChannel(activeChannels, channel);
					AddAckChannel(activeChannels, channel);
					AddBroadcastChannel(activeChannels, channel);
				}

				foreach (var channel in channels.OfType<PublicGroupChannel>())
				{
					AddMessageChannel(activeChannels, channel);
				}

				return activeChannels;
			}
			catch (Exception ex)
			{
				// Any exception discards the partial list and returns null, so callers must handle
				// null as well as an empty list.
				LogManager.Error(ex.Message, ex);
				return null;
			}
		}

		private void AddMessageChannel(List<ActiveCommunicationChannel> activeChannels, Channel channel)
		{
			// Example: a stored retrieval token of 500 and a server creation token of 300 give
			// 500. With no stored entry, the null falls back to 0, so 300 is used and history
			// starting before the channel existed is not requested.
			if (channel.ServerChannelId == null || activeChannels.Any(n => n.ServerChannelId == channel.ServerChannelId))
				return;
			activeChannels.Add(new ActiveCommunicationChannel(_pubNubChannelTimeTokenRepository, channel.ServerChannelId,
				Math.Max(_pubNubChannelTimeTokenRepository.Get(channel.ServerChannelId)?.LastRetrievalTimeToken ?? 0,
					channel.ServerCreationTimeToken),
				ActiveCommunicationChannel.ChannelTypes.Message));
		}

		/// <summary>
		/// Same pattern as AddMessageChannel, but the floor is LocalCreationTimeToken and the entry
		/// type is Server.
		/// </summary>
		private void AddServerChannel(List<ActiveCommunicationChannel> activeChannels, Channel channel)
		{
			if (channel.ServerChannelId == null || activeChannels.Any(n => n.ServerChannelId == channel.ServerChannelId))
				return;
			activeChannels.Add(new ActiveCommunicationChannel(_pubNubChannelTimeTokenRepository, channel.ServerChannelId,
				Math.Max(_pubNubChannelTimeTokenRepository.Get(channel.ServerChannelId)?.LastRetrievalTimeToken ?? 0,
					channel.LocalCreationTimeToken),
				ActiveCommunicationChannel.ChannelTypes.Server));
		}

		/// <summary>
		/// The acknowledgement channel has its own server id, separate from the message id, and its
		/// floor is the server creation token.
		/// </summary>
		private void AddAckChannel(List<ActiveCommunicationChannel> activeChannels, AckChannel channel)
		{
			if (channel.ServerAcknowledgementChannelId == null || activeChannels.Any(n =>
				    n.ServerChannelId == channel.ServerAcknowledgementChannelId))
				return;
			activeChannels.Add(new ActiveCommunicationChannel(_pubNubChannelTimeTokenRepository, channel.ServerAcknowledgementChannelId,
				Math.Max(
					_pubNubChannelTimeTokenRepository.Get(channel.ServerAcknowledgementChannelId)?.LastRetrievalTimeToken ?? 0,
					channel.ServerCreationTimeToken), ActiveCommunicationChannel.ChannelTypes.Ack));
		}

		/// <summary>
		/// The broadcast id is floored by the local creation token, unlike the ack id, which uses
		/// the server one.
		/// </summary>
		private void AddBroadcastChannel(List<ActiveCommunicationChannel> activeChannels, BroadcastChannel channel)
		{
			if (channel.ServerBroadcastChannelId == null || activeChannels.Any(n =>
				    n.ServerChannelId == channel.ServerBroadcastChannelId))
				return;
			activeChannels.Add(new ActiveCommunicationChannel(_pubNubChannelTimeTokenRepository, channel.ServerBroadcastChannelId,
				Math.Max(
					_pubNubChannelTimeTokenRepository.Get(channel.ServerBroadcastChannelId)?.LastRetrievalTimeToken ?? 0,
					channel.LocalCreationTimeToken),
				ActiveCommunicationChannel.ChannelTypes.Broadcast));
		}

		/// <summary>
		/// One channel may pass several of these type checks and yield several entries, for example
		/// a message, an ack and a broadcast entry. Unlike BootstrapChannels there is no try/catch,
		/// so exceptions reach the caller. A channel with a null server id yields an empty list
		/// because the helpers skip it.
		/// </summary>
		public List<ActiveCommunicationChannel> BootstrapChannel(Channel channel)
		{
			var activeChannels = new List<ActiveCommunicationChannel>();
			if (channel is UserChannel)
			{
				AddMessageChannel(activeChannels, channel);
			}

			if (channel is AckChannel)
			{
				AddAckChannel(activeChannels, channel as AckChannel);
			}

			if (channel is BroadcastChannel)
			{
				AddBroadcastChannel(activeChannels, channel as BroadcastChannel);
			}

			if (channel is ServerChannel)
			{
				AddServerChannel(activeChannels, channel as ServerChannel);
			}

			return activeChannels;
		}
	}
}
