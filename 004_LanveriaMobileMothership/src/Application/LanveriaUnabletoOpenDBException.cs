namespace Lanveria.Mobile.Mothership.Application
{
    public class LanveriaUnabletoOpenDBException
    {
    }
}
