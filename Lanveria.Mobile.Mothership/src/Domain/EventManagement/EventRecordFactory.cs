/*
 * Creates an EventStreamRecord from any object passed as the event.
 */
namespace Lanveria.Mobile.Mothership.Domain.EventManagement
{
    public interface EventRecordFactory
    {
        EventStreamRecord Create(object @event);
    }
}
