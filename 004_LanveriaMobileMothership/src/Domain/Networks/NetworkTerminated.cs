namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    public class NetworkTerminated
    {
    }
}
