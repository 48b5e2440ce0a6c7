/*
 * Immutable result pairing a success flag with a private group channel; both values are set once
 * by the constructor and only read afterwards.
 */
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;

namespace Lanveria.Mobile.Mothership.Application {
    public class OpenPrivateGroupChannelResult {
        public OpenPrivateGroupChannelResult(bool success, PrivateGroupChannel channel) {
            Success = success;
            Channel = channel;
        }

        public bool Success { get; }
        public PrivateGroupChannel Channel { get; }
    }
}
