/*
 * Domain event for a private group topic change, built from a decoded change topic reply.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupTopicUpdated
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string Topic { get; set; }

        /// <summary>
        /// Copies the channel, network and topic from the payload. If that fails, for example on a
        /// missing payload, the exception is logged and rethrown with its original stack trace.
        /// </summary>
        public static PrivateGroupTopicUpdated FromResponse(PrivateGroupChangeTopicResponseMessage decodedMessage)
        {
            try
            {
                return new PrivateGroupTopicUpdated
                {
                    ServerChannelId = decodedMessage.Content.ChannelId,
                    NetworkId = decodedMessage.Content.NetworkId,
                    Topic = decodedMessage.Content.Topic
                };
                
            }
            catch (global::System.Exception e)
            {
                LogManager.Error(e.Message, e);
                throw;
            }
        }
    }    
}
