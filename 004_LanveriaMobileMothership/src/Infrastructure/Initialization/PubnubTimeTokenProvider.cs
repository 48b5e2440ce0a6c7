namespace Lanveria.Mobile.Mothership.Infrastructure.Initialization
{
    public class PubnubTimeTokenProvider
    {
    }
}
