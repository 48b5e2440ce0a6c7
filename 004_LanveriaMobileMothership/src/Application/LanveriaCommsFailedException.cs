namespace Lanveria.Mobile.Mothership.Application
{
    public class LanveriaCommsFailedException
    {
    }
}
