/*
 * Stores outgoing channel messages in an outbox repository and publishes them over PubNub from a
 * background loop. Sending turns on when the security context is established with at least one
 * network. That step builds the PubNub client and loads the stored outbox into an in-memory list;
 * sending turns off again on termination or Stop. QueueMessageForSending stores a record, adds it
 * to the list and starts SendNextMessage on the thread pool inside a platform priority operation.
 * The loop takes the highest-priority record and publishes it, blocking until the callback
 * arrives. Sent or abandoned records leave both the list and the repository and are announced on
 * the event bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PubNubMessaging.Core;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;

namespace Lanveria.Mobile.Mothership.Application.Communication
{
    public class PubnubChannelPublisherService : SystemServiceBase, ChannelPublisherService
    {
        private readonly EventBus _eventBus;

        private readonly MessageOutboxRepository _messageOutboxRepository;
        private readonly InternetConnectionMonitor _internetConnectionMonitor;
        private readonly SecurityContext _securityContext;

        /// <summary>
        /// In-memory copy of the outbox, null while sending is off. Adds, removals and the priority
        /// pick are done under _outBoxLock.
        /// </summary>
        private List<MessageOutboxRecord> _outBox;
        private readonly object _outBoxLock = new object();

        /// <summary>
        /// Non-null only between TurnOnSending and TurnOffSending. SendNextMessage and
        /// QueueMessageForSending use it as the check for whether sending is on.
        /// </summary>
        private Pubnub _pnInstance;
        /// <summary>
        /// Static, so every instance in the process shares this flag. It is 1 while a send loop
        /// runs and 0 otherwise, and is swapped with Interlocked so that only one loop runs at a
        /// time.
        /// </summary>
        private static int _sendingInProgress;
        /// <summary>
        /// Pause gate, open at start. PauseSending closes it and ResumeSending opens it.
        /// </summary>
        private readonly ManualResetEvent _sendingEnabled = new ManualResetEvent(true);

        public PubnubChannelPublisherService(
            EventBus eventBus,
            MessageOutboxRepository messageOutboxRepository,
            InternetConnectionMonitor internetConnectionMonitor,
            SecurityContext securityContext
        )
        {
            _eventBus = eventBus;
            _messageOutboxRepository = messageOutboxRepository;
            _internetConnectionMonitor = internetConnectionMonitor;
            _securityContext = securityContext;
        }

        public override void Start()
        {
            // Repeated Start calls return here, so the security handlers are subscribed only once.
            if (Started) return;

            _securityContext.OnEstablished += SecurityContextOnOnEstablished;
            _securityContext.OnTerminated += SecurityContextOnOnTerminated;

            Started = true;
        }

        public override void Stop()
        {
            // The handlers are unsubscribed before the client is cleared, so an Established event
            // arriving after Stop cannot rebuild it.
            _securityContext.OnEstablished -= SecurityContextOnOnEstablished;
            _securityContext.OnTerminated -= SecurityContextOnOnTerminated;

            TurnOffSending();

            Started = false;
        }

        private void TurnOnSending()
        {
            // The publish, subscribe and auth keys come from the established security context.
            // NonSubscribeTimeout takes whole seconds, so a PublishTimeout of 10.9 seconds becomes
            // 10.
            _pnInstance = new Pubnub(
                _securityContext.PubNubPublishToken,
                _securityContext.PubNubSubscriptionToken,
                null,
                null,
                true)
            {
                EnableJsonEncodingForPublish = false,
                AuthenticationKey = _securityContext.PubNubAccessToken,
                NonSubscribeTimeout = (int) PubnubSettings.PublishTimeout.TotalSeconds
            };

            // Reloads every persisted record, including those stored while sending was off. This
            // method does not start the loop itself.
            _outBox = new List<MessageOutboxRecord>(_messageOutboxRepository.GetAll());
        }

        private void TurnOffSending()
        {
            // With both fields null, SendNextMessage does nothing and QueueMessageForSending does
            // not start a send. Records remain in the repository for the next TurnOnSending.
            _pnInstance = null;
            _outBox = null;
        }

        private void SecurityContextOnOnTerminated(SecurityContext obj)
        {
            TurnOffSending();
        }

        private void SecurityContextOnOnEstablished(SecurityContext e)
        {
            try
            {
                // A null or empty Networks leaves sending off. A failure while building the client
                // is logged instead of being thrown back to the event raiser.
                if (e.Networks?.Any() == true)
                {
                    TurnOnSending();
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
        }

        public void PauseSending()
        {
            _sendingEnabled.Reset();
            LogManager.Debug("Sending Paused");
        }

        public void ResumeSending()
        {
            _sendingEnabled.Set();
            SendUnsentMessages();
            LogManager.Debug("Sending Resumed");
        }

        public void SendUnsentMessages()
        {
            // The priority operation brackets the whole background send. ContinueWith ends it once
            // the task finishes, whether it completed or faulted.
            var priorityOperationHandler = Ioc.Get<PlatformPriorityOperation>();
            priorityOperationHandler.Begin();
            Task.Run(SendNextMessage).ContinueWith(task => priorityOperationHandler.End());
        }

        public void QueueMessageForSending(string channelName, string message, string messageId, OutgoingMessagePriority priority)
        {
            QueueMessageForSending(channelName, message, messageId, (int)priority);
        }

        #region Private methods
        /// <summary>
        /// Returns at once if sending is off or another loop holds _sendingInProgress. Each pass
        /// handles one record. A record that fails while offline is retried after a one-second
        /// delay, and that attempt is not counted.
        /// </summary>
        private void SendNextMessage()
        {
            try
            {
                if (_pnInstance != null)
                {
                    if (Interlocked.Exchange(ref _sendingInProgress, 1) == 0)
                    {
                        var failed = false;
                        try
                        {
                            while (_outBox.Count > 0)
                            {
                                // The recording is started on every pass but stopped only when the
                                // record leaves the outbox.
                                var metrics = Metrics.StartLocalRecording("Sending message");

                                // The result is ignored: once two minutes have passed while
                                // paused, the loop sends anyway.
                                _sendingEnabled.WaitOne(TimeSpan.FromMinutes(2));

                                var message = GetNextMessageToSend();

                                // The list may have been emptied since the Count check. Returning
                                // here still runs the finally block, which releases the flag.
                                if (message == null)
                                    return;

                                LogManager.Debug($"Sending message {message.ID}");

                                try
                                {
                                    if (!message.HasSentOnPubnub)
                                    {
                                        if (message.Message != null)
                                        {
                                            long? timeToken;
                                            // HasSentOnPubnub takes the publish result. The time
                                            // token stays null after a failure or timeout.
                                            message.HasSentOnPubnub = PublishPubnubMessage(
                                                message.ChannelName,
                                                message.Message,
                                                out timeToken);

                                            message.PublishedTimeToken = timeToken;
                                        }
                                        else
                                        {
                                            LogManager.Debug("Tried to send message on channel "+ message?.ChannelName + " but it has no content");
                                            // Null content cannot be published, so the record is
                                            // treated as sent and removed.
                                            message.HasSentOnPubnub = true;
                                        }
                                    }
                                }
                                catch (Exception exception)
                                {
                                    LogManager.Error(exception.Message, exception);
                                }

                                if (message.HasSentOnPubnub)
                                {
                                    LogManager.Debug($"Message {message.ID} has been sent on channel {message.ChannelName}");
                                    // The record is removed from the list and the repository by
                                    // its outbox ID. The event carries MessageId instead.
                                    lock (_outBoxLock) _outBox.Remove(message);
                                    _messageOutboxRepository.Delete(message.ID);

                                    _eventBus.Publish(new ChannelMessageSent() { MessageId = message.MessageId });

                                    metrics.Stop();
                                }
                                else
                                {
                                    // Blocks the thread for one second, so a failing record is
                                    // retried about once a second.
                                    Task.Delay(1000).GetAwaiter().GetResult();

                                    // Attempts are counted only while connected. When offline, the
                                    // record stays unchanged for the next pass.
                                    if (_internetConnectionMonitor.ConnectionState ==
                                        InternetConnectionStates.Connected)
                                    {
                                        // delete the message in the out box
                                        if (message.NumberOfTries > PubnubSettings.MessageSendRetryLimit)
                                        {
                                            // Example with a retry limit of 3: failed attempts
                                            // raise NumberOfTries from 0 to 4. On the fifth
                                            // failure 4 > 3, so the record is dropped and
                                            // ChannelMessageSendFailed is published.
                                            lock (_outBoxLock) _outBox.Remove(message);
                                            _messageOutboxRepository.Delete(message.ID);

                                            _eventBus.Publish(new ChannelMessageSendFailed() { MessageId = message.MessageId });

                                            LogManager.Debug($"Could not send message {message.ID}, aborting.");
                                            metrics.Stop();
                                        }
                                        else
                                        {
                                            LogManager.Debug($"Could not send message on channel {message.ChannelName}, aborting.");
                                            message.NumberOfTries++;
                                            // The count is persisted, so the limit still holds
                                            // after a restart.
                                            _messageOutboxRepository.Update(message);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // An unexpected error ends the loop without rescheduling. The
                            // remaining records wait for the next queue or SendUnsentMessages
                            // call.
                            failed = true;
                            LogManager.Error(e.Message, e);
                        }
                        finally
                        {
                            // The flag is released before rescheduling so that the new run can
                            // acquire it. This also picks up records that were queued while the
                            // loop was finishing.
                            Interlocked.Exchange(ref _sendingInProgress, 0);
                            if (!failed && _pnInstance != null && _outBox?.Count > 0)
                                SendUnsentMessages();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        private MessageOutboxRecord GetNextMessageToSend()
        {
            // Picks the first record whose Priority equals the current maximum, so equal
            // priorities go in list order. For priorities [1, 3, 3] it returns the second record.
            // An empty list gives null.
            lock (_outBoxLock) return _outBox.Count <= 0 ? null : _outBox.First(n => n.Priority == _outBox.Max(m => m.Priority));
        }

        /// <summary>
        /// Turns the callback-based publish into a blocking call. It returns true only if the
        /// success callback ran within three minutes.
        /// </summary>
        private bool PublishPubnubMessage(string channelName, string message, out long? timeToken)
        {
            var success = false;
            timeToken = null;

            try
            {
                var evt = new ManualResetEvent(false);
                PubNubPublishResponse localResponse = null;
                PubnubClientError localError = null;

                LogManager.Debug("Publishing message on PN Api to channel "+ channelName +".");

                _pnInstance.Publish(channelName, message,
                    r =>
                    {
                        try
                        {
                            localResponse = new PubNubPublishResponse(r);
                        }
                        catch (Exception e)
                        {
                            LogManager.Error(e.Message, e);
                        }
                        finally
                        {
                            // Success is set even when building the response throws. The message
                            // then counts as sent, and only its time token is lost.
                            success = true;
                            evt.Set();
                        }
                    },
                    e =>
                    {
                        try
                        {
                            localError = e;
                            LogManager.Debug($"Error Sending: {localError.StatusCode} {localError.Description}");
                        }
                        finally
                        {
                            evt.Set();
                        }
                    });

                // After a timeout, success stays false and the loop retries the record.
                evt.WaitOne(TimeSpan.FromMinutes(3));

                timeToken = localResponse?.TimeToken;
            }
            catch (Exception e)
            {
                LogManager.Debug("Publish message on PN Api to channel "+ channelName +" failed.");
                LogManager.Error(e.Message, e);
            }

            return success;
        }
        #endregion

        /// <summary>
        /// Persists the record first, then adds it to the list and starts a send. While sending is
        /// off the list is null, so Add throws and the exception is logged here. The stored record
        /// is then picked up by the next TurnOnSending.
        /// </summary>
        public async void QueueMessageForSending(string channelName, string message, string messageId, int priority)
        {
            try
            {
                // A null messageId is replaced with a new ShortGuid value.
                var outBoxMessage = await _messageOutboxRepository.Insert(channelName, message, messageId ?? ShortGuid.NewGuid(), priority);

                lock (_outBoxLock) _outBox.Add(outBoxMessage);

                LogManager.Debug("Enqueuing message for sending to channel "+ channelName +" with message id "+ messageId);

                var priorityOperationHandler = Ioc.Get<PlatformPriorityOperation>();

                if (_pnInstance == null)
                {
                    return;
                }
                // The running loop re-reads the list on every pass and reschedules in its finally
                // block, so the new record is still sent.
                if (_sendingInProgress == 1)
                {
                    return;
                }
                priorityOperationHandler.Begin();
                Task.Run(SendNextMessage).ContinueWith(task => priorityOperationHandler.End());

            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
        }
    }
}
