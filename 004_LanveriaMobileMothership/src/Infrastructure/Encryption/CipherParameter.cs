namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public class CipherParameter
    {
    }
}
