namespace Lanveria.Mobile.Mothership.Infrastructure.WebServices
{
    public class RestStreamedResponse
    {
    }
}
