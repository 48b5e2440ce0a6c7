namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class GetPublicGroupChannelsRequestMessage
    {
    }
}
