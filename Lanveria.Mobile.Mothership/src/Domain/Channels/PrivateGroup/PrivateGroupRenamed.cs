/*
 * Domain event for a private group rename, built from a decoded rename reply.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupRenamed
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// Copies the channel, network and new name from the payload. Any exception, such as one
        /// from a missing payload, is logged with its message and rethrown unchanged, so the caller
        /// still sees it.
        /// </summary>
        public static PrivateGroupRenamed FromResponse(PrivateGroupRenameResponseMessage decodedMessage)
        {
            try
            {
                return new PrivateGroupRenamed
                {
                    ServerChannelId = decodedMessage.Content.ChannelId,
                    NetworkId = decodedMessage.Content.NetworkId,
                    GroupName = decodedMessage.Content.GroupName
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
