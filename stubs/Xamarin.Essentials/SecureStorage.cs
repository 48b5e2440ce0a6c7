// Stand-in for Xamarin.Essentials' SecureStorage: a file under HOME.
namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
    }
}
