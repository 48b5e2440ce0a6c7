namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    public class TerminateNetwork
    {
    }
}
