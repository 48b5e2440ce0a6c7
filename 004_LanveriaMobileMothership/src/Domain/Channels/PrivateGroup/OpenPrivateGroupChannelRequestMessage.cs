namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class OpenPrivateGroupChannelRequestMessage
    {
    }
}
