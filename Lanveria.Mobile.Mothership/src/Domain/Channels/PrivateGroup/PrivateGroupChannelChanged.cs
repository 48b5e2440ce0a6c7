/*
 * Reports that a server channel changed, with the operation performed. Only the three-argument
 * constructor stores a local channel id. After the two-argument constructor,
 * GetLocalChannelIdFromChannelOpenedOnServer returns null.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupChannelChanged
    {
        private readonly string _localChannelId;

        public PrivateGroupChannelChanged(string serverChannelId, PrivateGroupChannelOperation operation)
        {
            ServerChannelId = serverChannelId;
            Operation = operation;
        }

        public PrivateGroupChannelChanged(string serverChannelId, PrivateGroupChannelOperation operation,
            string localChannelId)
        {
            _localChannelId = localChannelId;
            ServerChannelId = serverChannelId;
            Operation = operation;
        }

        public string ServerChannelId { get; set; }

        public PrivateGroupChannelOperation Operation { get; set; }

        public string GetLocalChannelIdFromChannelOpenedOnServer()
        {
            return _localChannelId;
        }
    }
}
