namespace Lanveria.Mobile.Mothership.Infrastructure.Protocol
{
    public class UserResponseMessageBase
    {
    }
}
