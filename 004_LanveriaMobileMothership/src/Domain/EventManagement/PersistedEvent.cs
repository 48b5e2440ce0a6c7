namespace Lanveria.Mobile.Mothership.Domain.EventManagement
{
    public class PersistedEvent
    {
    }
}
