/*
 * Publish/subscribe contract keyed by event type. Handlers take either the raw event or an
 * EventNotification wrapper, and events can be published generically or by runtime Type. It also
 * has the SystemService Start/Stop lifecycle.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Application.EventManagement
{
    public interface EventBus : SystemService
    {
        void Subscribe<T>(Action<EventNotification<T>> handler);

        void Subscribe<T>(Action<T> handler);

        void Subscribe<T>(Action<EventNotification<T>> handler, int cursorPosition);

        void Unsubscribe<T>(Action<EventNotification<T>> handler);

        void Unsubscribe<T>(Action<T> handler);

        void Publish<T>(T @event);

        void Publish(Type eventType, object @event);
    }
}
