namespace Lanveria.Mobile.Mothership.Views.Users
{
    public class NewPrivateGroupNetworkUserViewObject
    {
    }
}
