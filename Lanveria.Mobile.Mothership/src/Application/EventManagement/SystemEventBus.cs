/*
 * An in-process publish/subscribe bus keyed by event type. Subscribers register either a plain
 * Action<T> or an Action<EventNotification<T>>, and the two kinds are held in separate registries
 * in SessionState. Publish looks up both registries by the event's type and starts each matching
 * handler on its own thread-pool task. So Publish returns before handlers run, and the handlers of
 * one event run in no fixed order. All registry access goes through publishLock, and Stop empties
 * both registries, so subscribers must register again after a restart. Failures while subscribing,
 * publishing or inside a handler are logged, not thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Serialization;

namespace Lanveria.Mobile.Mothership.Application.EventManagement
{
    public class SystemEventBus : SystemServiceBase, EventBus
    {
        /// <summary>
        /// Guards both registries. Publish holds it only while scheduling handler tasks, not while
        /// they run.
        /// </summary>
        private object publishLock = new object();

        private readonly EventRecordFactory _eventRecordFactory;
        private readonly ISerializer _serializer;
        
        private SessionState _state = new SessionState();
        
        public SystemEventBus(
            EventRecordFactory eventRecordFactory,
            ISerializer serializer)
        {
            _eventRecordFactory = eventRecordFactory;
            _serializer = serializer;
        }

        /// <summary>
        /// Only sets Started; Subscribe and Publish do not check it, so they work whether or not
        /// the bus is started.
        /// </summary>
        public override void Start()
        {
            try
            {
                if (Started)
                {
                    return;
                }
                
                Started = true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public override void Stop()
        {
            try
            {
                lock (publishLock)
                {
                    _state.Clear();
                }
                Started = false;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// The same delegate added twice is kept twice and invoked twice per event; Unsubscribe
        /// removes one copy.
        /// </summary>
        public void Subscribe<T>(Action<EventNotification<T>> handler)
        {
            try
            {
                lock (publishLock)
                {
                    if (!_state.EventNotificationSubscriptions.ContainsKey(typeof(T)))
                    {
                        _state.EventNotificationSubscriptions.Add(typeof(T), new List<object>());
                    }

                    _state.EventNotificationSubscriptions[typeof(T)].Add(handler);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void Subscribe<T>(Action<T> handler)
        {
            try
            {
                lock (publishLock)
                {
                    if (!_state.StandardSubscriptions.ContainsKey(typeof(T)))
                    {
                        _state.StandardSubscriptions.Add(typeof(T), new List<object>());
                    }

                    _state.StandardSubscriptions[typeof(T)].Add(handler);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Registers handler for live events first, then on a background task passes it each record
        /// in missedEvents, deserialized to T. Locking on the handler delegate keeps two replays
        /// through the same delegate instance from interleaving. A record that fails to
        /// deserialize, or whose handler throws, is logged with its ID, type and content, and the
        /// remaining records still run.
        /// </summary>
        public void Subscribe<T>(Action<EventNotification<T>> handler, int cursorPosition)
        {
            try
            {
                List<EventStreamRecord> missedEvents; 
                
                lock (publishLock)
                {
                    missedEvents = new List<EventStreamRecord>();
                    // Monitor locks are re-entrant, so calling Subscribe, which takes publishLock
                    // again on this thread, does not deadlock.
                    Subscribe(handler);
                }

                Task.Run(() =>
                {
                    try
                    {
                        lock (handler)
                        {
                            foreach (var @event in missedEvents)
                            {
                                try
                                {
                                    handler.Invoke(new EventNotification<T>(@event.ID, (T)_serializer.Deserialize(@event.EventType, @event.EventContent)));
                                }
                                catch (Exception e)
                                {
                                    LogManager.Debug($"Failed to deserialize event stream record {@event.ID}::{@event.EventType}::{@event.EventContent}");
                                    LogManager.Error(e.Message, e);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message, e);
                    }
                });
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Removes by delegate equality. A handler that is not present, or a type never subscribed,
        /// is ignored.
        /// </summary>
        public void Unsubscribe<T>(Action<EventNotification<T>> handler)
        {
            try
            {
                lock (publishLock)
                {
                    if (_state.EventNotificationSubscriptions.ContainsKey(typeof(T)))
                    {
                        _state.EventNotificationSubscriptions[typeof(T)].Remove(handler);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void Unsubscribe<T>(Action<T> handler)
        {
            try
            {
                lock (publishLock)
                {
                    if (_state.StandardSubscriptions.ContainsKey(typeof(T)))
                    {
                        _state.StandardSubscriptions[typeof(T)].Remove(handler);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
        
        public void Publish<T>(T @event)
        {
            Publish(typeof(T), @event);
        }
        
        public void Publish(Type eventType, object @event)
        {
            try
            {
                lock (publishLock)
                {
                    EventStreamRecord savedEvent = null;
                    
                    // Each foreach iteration captures its own handler variable, so each task
                    // invokes a different subscriber.
                    if (_state.StandardSubscriptions.ContainsKey(eventType))
                    {
                        foreach (var handler in _state.StandardSubscriptions[eventType])
                        {
                            Task.Run(() =>
                            {
                                try
                                {
                                    ((Delegate)handler).DynamicInvoke(new[] { @event });
                                }
                                catch (Exception e)
                                {
                                    // DynamicInvoke wraps a handler's own exception in a
                                    // TargetInvocationException, so the real error is the inner
                                    // exception of the e logged below.
                                    LogManager.Error($"Event bus invocation of handler method for {eventType} failed on {((Delegate)handler).Target.ToString()}");
                                    LogManager.Error(e.Message, e);
                                }
                            });
                        }
                    }

                    if (_state.EventNotificationSubscriptions.ContainsKey(eventType))
                    {
                        // Builds EventNotification<eventType> by reflection because the type is
                        // known only at run time. One instance is created and shared by every
                        // handler of this event. Its ID is savedEvent's ID, or 0 when savedEvent
                        // is null.
                        var eventNotificationGenericType = typeof(EventNotification<>);
                        var concreteGenericType = eventNotificationGenericType.MakeGenericType(eventType);
                        
                        var eventNotificationInstance = Activator.CreateInstance(
                            concreteGenericType,
                            savedEvent?.ID ?? 0,
                            @event);

                        foreach (var handler in _state.EventNotificationSubscriptions[eventType])
                        {
                            Task.Run(() =>
                            {
                                try
                                {
                                    ((Delegate)handler).DynamicInvoke(new[] { eventNotificationInstance });
                                }
                                catch (Exception e)
                                {
                                    LogManager.Error($"Event bus invocation of handler method for {eventType} failed on {((Delegate)handler).Target.ToString()}");
                                    LogManager.Error(e.Message, e);
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Holds both registries, each mapping an event type to its handlers stored as object.
        /// Entries are cast back to Delegate at publish time.
        /// </summary>
        private class SessionState
        {
            internal readonly Dictionary<Type, List<object>> StandardSubscriptions = new Dictionary<Type, List<object>>();
            internal readonly Dictionary<Type, List<object>> EventNotificationSubscriptions = new Dictionary<Type, List<object>>();

            internal void Clear()
            {
                StandardSubscriptions.Clear();
                EventNotificationSubscriptions.Clear();
            }
        }
    }
}
