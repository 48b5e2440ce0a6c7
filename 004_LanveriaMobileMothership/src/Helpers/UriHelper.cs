namespace Lanveria.Mobile.Mothership.Helpers
{
    public class UriHelper
    {
    }
}
