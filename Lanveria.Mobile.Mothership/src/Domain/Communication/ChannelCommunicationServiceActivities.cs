/*
 * Names the activities of the channel communication service; Unspecified is 0 and is the default.
 */
namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public enum ChannelCommunicationServiceActivities
    {
        Unspecified,
        PreloadingHistory,
        SubscribingToPubnub, 
        PostloadingHistory
    }
}
