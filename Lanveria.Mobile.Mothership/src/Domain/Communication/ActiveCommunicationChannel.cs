/*
 * Tracks one server channel's timetoken and readiness state, and saves the timetoken through the
 * repository. Saving happens only in the Ready and PreloadingHistory states; in other states the
 * token is kept in memory and saved when Ready is called.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public class ActiveCommunicationChannel
    {
        private readonly PubNubChannelTimeTokenRepository _pubNubChannelTimeTokenRepository;

        public ActiveCommunicationChannel(PubNubChannelTimeTokenRepository pubNubChannelTimeTokenRepository,
            string serverChannelId, long timeToken, ChannelTypes channelType)
        {
            _pubNubChannelTimeTokenRepository = pubNubChannelTimeTokenRepository;
            ServerChannelId = serverChannelId;
            TimeToken = timeToken;
            ChannelType = channelType;
        }

        #region Properties

        public string ServerChannelId { get; }

        public long TimeToken { get; private set; }

        public ChannelTypes ChannelType { get; }

        /// <summary>
        /// Starts as NotReady, the enum's zero value, until one of the state methods is called.
        /// </summary>
        public States State { get; private set; }

        #endregion

        public void SetTimeToken(long timetoken)
        {
            // The token never moves backwards: with 500 stored, an incoming 300 leaves 500, while
            // 700 replaces it.
            TimeToken = Math.Max(timetoken, TimeToken);

            if (State == States.Ready || State == States.PreloadingHistory)
            {
                PersistTimeToken();
            }
        }

        public void Ready()
        {
            State = States.Ready;
            // Saves whatever token built up while the channel was NotReady or Subscribing.
            PersistTimeToken();
        }

        public void NotReady()
        {
            State = States.NotReady;
        }

        public void Subscribing()
        {
            State = States.Subscribing;
        }

        public void PreloadingHistory()
        {
            State = States.PreloadingHistory;
        }

        private void PersistTimeToken()
        {
            _pubNubChannelTimeTokenRepository.SaveOrUpdate(ServerChannelId, TimeToken);
        }

        #region ChannelTypes enum

        /// <summary>
        /// Values start at 1, so default(ChannelTypes), which is 0, matches no named member.
        /// </summary>
        public enum ChannelTypes
        {
            Message = 1,
            Server = 2,
            Broadcast = 3,
            Ack = 4
        }

        #endregion

        #region States enum

        public enum States
        {
            NotReady,
            PreloadingHistory,
            Subscribing,
            Ready
        }

        #endregion
    }
}
