/*
 * Wraps an event object in an EventStreamRecord whose EventType is the runtime type's
 * assembly-qualified name and whose content is the serializer's output. The record's ID is left
 * unset, and a null event throws at GetType.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Serialization;

namespace Lanveria.Mobile.Mothership.Infrastructure.Events
{
    public class LanveriaEventRecordFactory : EventRecordFactory
    {
        private readonly ISerializer _serializer;

        public LanveriaEventRecordFactory(ISerializer serializer)
        {
            _serializer = serializer;
        }

        public EventStreamRecord Create(object @event)
        {
            return new EventStreamRecord
            {
                EventType = @event.GetType().AssemblyQualifiedName,
                EventContent = _serializer.Serialize(@event)
            };
        }
    }
}
