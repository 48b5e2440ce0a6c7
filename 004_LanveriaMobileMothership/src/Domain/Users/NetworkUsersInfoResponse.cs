namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public class NetworkUsersInfoResponse
    {
    }
}
