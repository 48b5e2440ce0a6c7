namespace Lanveria.Mobile.Mothership.Infrastructure.Events
{
    public class LanveriaEventRecordFactory
    {
    }
}
