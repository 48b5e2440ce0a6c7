namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class PrivateMessageChannelOpened
    {
    }
}
