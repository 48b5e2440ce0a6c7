/*
 * A read-receipt value built from a decoded read request. It takes the message id from the payload
 * and the user id through the request's UserId shortcut.
 */
namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class ChannelMessageRead
    {
        public string MessageId { get; set; }
        public string UserId { get; set; }

        public static ChannelMessageRead FromResponse(ChannelMessageReadRequest decodedMessage)
        {
            return new ChannelMessageRead()
            {
                MessageId = decodedMessage.Content.MessageId,
                UserId = decodedMessage.UserId
            };
        }
    }
}
