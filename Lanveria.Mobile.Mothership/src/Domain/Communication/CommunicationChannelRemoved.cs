/*
 * Carries only the server channel id given to its constructor, and the property also has a public
 * setter.
 */
namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public class CommunicationChannelRemoved
    {
        public CommunicationChannelRemoved(string serverChannelId)
        {
            ServerChannelId = serverChannelId;
        }

        public string ServerChannelId { get; set; }
    }
}
