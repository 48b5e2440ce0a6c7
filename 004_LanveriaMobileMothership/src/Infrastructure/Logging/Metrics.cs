namespace Lanveria.Mobile.Mothership.Infrastructure.Logging
{
    public class Metrics
    {
    }
}
