/*
 * Holds both the channel id and the server channel id of a removed private group.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupRemoved
    {
        public string ChannelId { get; set; }
        public string ServerChannelId { get; set; }
    }
}
