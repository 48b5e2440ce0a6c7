namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    public class SetOfflineModeRequestMessage
    {
    }
}
