namespace Lanveria.Mobile.Mothership.Helpers
{
    public class DateTimeHelper
    {
    }
}
