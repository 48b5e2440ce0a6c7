/*
 * Domain event built from a you-left reply that keeps only the channel and network ids. The
 * reply's user id and signature are not carried over.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupMemberYouLeft
    {
        public string ChannelId { get; set; }
        public string NetworkId { get; set; }

        public static PrivateGroupMemberYouLeft FromResponse(PrivateGroupYouLeftResponseMessage decodedMessage)
        {
            return new PrivateGroupMemberYouLeft
            {
                ChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.Content.NetworkId,
            };
        }
    }    
}
