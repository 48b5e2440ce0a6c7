/*
 * Event type that carries only a server channel identifier, set once at construction.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    public class ChannelEstablished
    {
        public ChannelEstablished(string serverChannelId)
        {
            ServerChannelId = serverChannelId;
        }
        public string ServerChannelId { get; set; }
    }
}
