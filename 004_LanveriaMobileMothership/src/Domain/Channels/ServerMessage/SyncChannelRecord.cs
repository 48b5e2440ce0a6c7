namespace Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage
{
    public class SyncChannelRecord
    {
    }
}
