/*
 * Declares per-channel storage of a long time token, saved, read or deleted by channel name.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public interface PubNubChannelTimeTokenRepository
    {
        void SaveOrUpdate(string channelName, long timeToken);

        PubNubChannelTimeTokeRecord Get(string channel);

        void Delete(string channelName);
    }
}
