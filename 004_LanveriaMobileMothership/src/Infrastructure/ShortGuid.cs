namespace Lanveria.Mobile.Mothership.Infrastructure
{
    public class ShortGuid
    {
    }
}
