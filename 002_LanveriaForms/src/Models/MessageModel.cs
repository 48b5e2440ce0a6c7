namespace Lanveria.Forms.Models
{
    public enum MessageOrigin { Unread, LoadEarlierMessages, Message, Contact, Interactive, Image , PDF , ReplyTo }
    public enum MessageType { Text, Image, PDF, Voice, Video, File, Contact, Interactive }
    public enum MessageCategory { All, Patient, Chat, Person_to_person, FlaggedCare, NormalCare, PrivateGroup, PublicGroup }
    public enum MessageLegacyType
    {
        ChannelTextMessage,
        ChannelMediaMessage,
        ChannelPinnedMediaMessage,
        ChannelPinnedMediaRemovedMessage,
        ChannelInteractiveMessage,
        ChannelContactSharingMessage
    }

    public class MessageModel
    {
    }
}
