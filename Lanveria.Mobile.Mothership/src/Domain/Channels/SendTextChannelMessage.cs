namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    /// <summary>
    /// Command to send channel text message
    /// </summary>
    public class SendTextChannelMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendTextChannelMessage"/> class.
        /// </summary>
        /// <param name="messageId">Emodji/Message Id</param>
        /// <param name="serverChannelId">Server channel identifier</param>
        /// <param name="senderUserId">Identifier of the user sending the message</param>
        /// <param name="content">Text content of the message</param>
        public SendTextChannelMessage(string messageId, string serverChannelId, string senderUserId, string content, string encryptionKey)
        {
            MessageId = messageId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            Content = content;
            EncryptionKey = encryptionKey;
        }

        /// <value>
        /// Emodji/Message Id
        /// </value>
        public string MessageId { get; private set; }

        /// <value>
        /// Gets the channel id
        /// </value>
        public string ServerChannelId { get; private set; }

        /// <value>
        /// Gets the message content
        /// </value>
        public string Content { get; private set; }

        /// <value>
        /// Gets the ID of user sending the message
        /// </value>
        public string SenderUserId { get; private set; }

        /// <value>
        /// Gets the encryption key
        /// </value>
        public string EncryptionKey { get; private set; }
    }
}
