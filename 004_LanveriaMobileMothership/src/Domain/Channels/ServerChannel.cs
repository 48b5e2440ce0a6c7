namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    public interface ServerChannel
    {
    }
}
