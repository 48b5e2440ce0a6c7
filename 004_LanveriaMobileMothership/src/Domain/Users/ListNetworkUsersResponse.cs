namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public class ListNetworkUsersResponse
    {
    }
}
