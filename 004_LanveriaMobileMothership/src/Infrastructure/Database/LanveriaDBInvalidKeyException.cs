namespace Lanveria.Mobile.Mothership.Infrastructure.Database
{
    public class LanveriaDBInvalidKeyException
    {
    }
}
