/*
 * Tracks how far a named listener has got through the event stream, and saves that position
 * through the repository. A subclass calls Startup first to load the stored cursor. It then calls
 * Subscribe to register handlers on the shared event bus. Each wrapped handler raises the
 * in-memory cursor to the highest event ID it has seen and queues a save. The Action<T>
 * Subscribe/Unsubscribe pair keeps a map from the caller's handler to the wrapper given to the
 * bus, so that exact wrapper can be removed later. Cursor access goes through _cursorLock because
 * bus handlers run on thread-pool threads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Application.EventManagement
{
    public class EventStreamListener
    {
        private readonly string _listenerName;
        private readonly StreamListenerRepository _streamListenerSqlRepository;
        private readonly EventBus _systemEventBus;

        /// <summary>
        /// Maps each caller handler, by delegate equality, to the wrappers registered for it, one
        /// per event type. Unsubscribe needs the stored wrapper because the bus removes by the
        /// exact delegate it was given.
        /// </summary>
        private readonly
            Dictionary<object, Dictionary<Type, object>> _existingSubscriptions =
                new Dictionary<object, Dictionary<Type, object>>();

        /// <summary>
        /// Highest event ID handled so far. It is only ever raised, and only under _cursorLock.
        /// Example: at 40, notifications 42 then 41 leave it at 42.
        /// </summary>
        private int _currentCursorPosition; 
        private bool _started;
        /// <summary>
        /// Position loaded by Startup. It is passed to the bus as the replay starting point when
        /// loadHistory is true.
        /// </summary>
        private int _originalCursorPosition;
        private readonly object _cursorLock = new object();
        /// <summary>
        /// Tail of the chain of pending saves. It starts completed, so the first save runs at once.
        /// </summary>
        private Task _lastCursorSave = Task.CompletedTask;

        public EventStreamListener(string listenerName, StreamListenerRepository streamListenerSqlRepository, EventBus systemEventBus)
        {
            _listenerName = listenerName;
            _streamListenerSqlRepository = streamListenerSqlRepository;
            _systemEventBus = systemEventBus;
        }

        /// <summary>
        /// Must run before any Subscribe, which throws otherwise. With no stored record, both
        /// cursors start at 0.
        /// </summary>
        protected void Startup()
        {
            LogManager.Debug("Retrieving event stream position for " + _listenerName);

            var streamListenerRecord = _streamListenerSqlRepository.Get(_listenerName);
            _originalCursorPosition = streamListenerRecord?.CursorPosition ?? 0;
            _currentCursorPosition = _originalCursorPosition;

            _started = true;
            
            LogManager.Debug($"Retrieved {streamListenerRecord?.CursorPosition ?? 0} as the event stream position for {_listenerName}");
        }

        /// <summary>
        /// Does nothing when this handler was never subscribed for T. It removes only the type
        /// entry; the handler's outer entry stays, possibly empty, and a later Subscribe reuses it.
        /// </summary>
        protected void Unsubscribe<T>(Action<T> handler)
        {
            if (_existingSubscriptions.ContainsKey(handler) && _existingSubscriptions[handler].ContainsKey(typeof(T)))
            {
                _systemEventBus.Unsubscribe<T>((Action<EventNotification<T>>) _existingSubscriptions[handler][typeof(T)]);
                
                _existingSubscriptions[handler].Remove(typeof(T));
            }
        }

        /// <summary>
        /// Throws if this handler is already subscribed for T. The same handler may still be
        /// subscribed for other types.
        /// </summary>
        protected void Subscribe<T>(Action<T> handler, bool loadHistory = true)
        {
            if (!_existingSubscriptions.ContainsKey(handler))
            {
                _existingSubscriptions.Add(handler, new Dictionary<Type, object>());
            }

            if (!_existingSubscriptions[handler].ContainsKey(typeof(T)))
            {
                Action<EventNotification<T>> eventHandler = Subscribe<T>(
                    notification =>
                    {
                        handler(notification.EventData);
                    },
                    loadHistory);

                _existingSubscriptions[handler].Add(typeof(T), eventHandler);
            }
            else
            {
                throw new Exception("An eventstream subscription for this handler already exists");
            }
        }
        
        /// <summary>
        /// Wraps handler so the cursor is advanced before the handler runs and a save is queued
        /// after it. With loadHistory, the bus gets _originalCursorPosition, and handler exceptions
        /// are logged and swallowed. Without it, a handler exception leaves the wrapper, so
        /// MessageReceived is not reached for that notification. Returns the wrapper so callers can
        /// unsubscribe it.
        /// </summary>
        protected Action<EventNotification<T>> Subscribe<T>(Action<EventNotification<T>> handler, bool loadHistory)
        {
            if (!_started)
                throw new InvalidOperationException($"Event stream not started, {typeof(T)} - {this.GetType()}");
            
            if (loadHistory)
            {
                Action<EventNotification<T>> wrappedHandler = notification =>
                {
                    lock (_cursorLock)
                    {
                        if (notification.EventId > _currentCursorPosition)
                        {
                            _currentCursorPosition = notification.EventId;
                        }
                    }

                    try
                    {
                        handler(notification);
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message, e);
                    }
                    
                    MessageReceived();
                };

                _systemEventBus.Subscribe(wrappedHandler,_originalCursorPosition);

                return wrappedHandler;
            }
            else
            {
                Action<EventNotification<T>> wrappedHandler = notification =>
                {
                    lock (_cursorLock)
                    {
                        if (notification.EventId > _currentCursorPosition)
                        {
                            _currentCursorPosition = notification.EventId;
                        }
                    }

                    handler(notification);
                    
                    MessageReceived();
                };

                _systemEventBus.Subscribe(wrappedHandler);

                return wrappedHandler;
            }
        }
        
        private void MessageReceived()
        {
            PersistCursor();
        }

        /// <summary>
        /// Copies the cursor under the lock so the queued save uses the value at this moment, not
        /// its value when the save runs. A cursor of 0 is never saved. ContinueWith with default
        /// options runs even after the previous save faulted, so one failed save does not stop
        /// later ones.
        /// </summary>
        private void PersistCursor()
        {
            lock (_cursorLock)
            {
                var cursorPosition = _currentCursorPosition;
                // Each save waits for the one before it, so a later position is never overwritten
                // by an earlier one, and no handler waits for the database.
                if(cursorPosition > 0)
                    _lastCursorSave = _lastCursorSave.ContinueWith(_ => _streamListenerSqlRepository.SaveOrUpdateAsync(_listenerName, cursorPosition)).Unwrap();
            }
        }
    }
}
