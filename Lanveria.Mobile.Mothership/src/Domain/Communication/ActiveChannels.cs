/*
 * Keeps the in-memory list of active communication channels that the factory builds, and moves
 * every channel through its states together. Initialize empties any earlier contents, marks what
 * remains as not ready, then fills the list from the factory's full bootstrap. BootstrapChannel
 * adds the channels for one more Channel later without resetting anything. IsInitialized is set
 * only by a successful Initialize and reset by this class's Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public class ActiveChannels : List<ActiveCommunicationChannel>
    {
        private readonly ActiveCommunicationChannelFactory _activeCommunicationChannelFactory;

        public bool IsInitialized { get; private set; }

        public ActiveChannels(ActiveCommunicationChannelFactory activeCommunicationChannelFactory)
        {
            _activeCommunicationChannelFactory = activeCommunicationChannelFactory;
        }

        /// <summary>
        /// Returns false instead of throwing: any exception from clearing or from the factory is
        /// logged and leaves IsInitialized as it was before the call.
        /// </summary>
        public bool Initialize()
        {
            try
            {
                if (IsInitialized)
                {
                    // A second call rebuilds the list from scratch, so channels from an earlier
                    // bootstrap are not duplicated.
                    Clear();
                }

                // On a first call this still reaches channels added earlier through
                // BootstrapChannel; after Clear the list is empty and this does nothing.
                NotReady();
                AddRange(_activeCommunicationChannelFactory.BootstrapChannels());
                IsInitialized = true;

                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        public void Ready()
        {
            LogManager.Debug("ActiveChannels marking all channels as ready");
            // ToList iterates a copy, so the list itself is not enumerated while each channel
            // changes state.
            this.ToList().ForEach(n => n.Ready());
        }

        public void NotReady()
        {
            LogManager.Debug("ActiveChannels marking all channels as not ready");
            this.ToList().ForEach(n => n.NotReady());
        }

        public void PreloadingHistory()
        {
            LogManager.Debug("ActiveChannels marking all channels as preloading history");
            this.ToList().ForEach(n => n.PreloadingHistory());
        }

        public void Subscribing()
        {
            LogManager.Debug("ActiveChannels marking all channels as subscribing");
            this.ToList().ForEach(n => n.Subscribing());
        }

        /// <summary>
        /// Appends to the list and returns only the newly created channels, so the caller can act
        /// on just those.
        /// </summary>
        public List<ActiveCommunicationChannel> BootstrapChannel(Channel channel)
        {
            var channels = _activeCommunicationChannelFactory.BootstrapChannel(channel);
            AddRange(channels);

            return channels;
        }

        /// <summary>
        /// This hides List.Clear rather than overriding it, so a call through a
        /// List&lt;ActiveCommunicationChannel&gt; reference runs only the base Clear and leaves
        /// IsInitialized unchanged.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            IsInitialized = false;
        }
    }
}
