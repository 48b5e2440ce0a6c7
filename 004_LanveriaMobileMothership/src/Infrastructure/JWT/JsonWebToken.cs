namespace Lanveria.Mobile.Mothership.Infrastructure.JWT
{
    public class JsonWebToken
    {
    }
}
