/*
 * Turns decoded server messages into domain events and publishes them on the event bus. The
 * constructor fills a list of forwarding rules, each pairing a message type with an event type,
 * and afterwards that list is only read. For a received message, the rules whose message type
 * matches exactly are selected, and the event type's static FromResponse method is called through
 * reflection to build the event. ForwardMessageAsEvent publishes every event it builds, while
 * TranslateMessageToEvent builds one from the first matching rule and returns it unpublished.
 * Failures on either path are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Domain.System;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

#pragma warning disable RCS1110 // Declare type inside namespace.

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public class ChannelMessageForwarder
    {
        /// <summary>
        /// Receives every event built by ForwardMessageAsEvent; TranslateMessageToEvent never uses
        /// it.
        /// </summary>
        private readonly EventBus _eventBus;
        private readonly SecurityContext _securityContext;
        /// <summary>
        /// Filled only by Configure during construction. Each entry maps one message type to one
        /// event type, and the structure would allow a message type to appear in several entries.
        /// </summary>
        private readonly List<ForwardingRule> _forwardingRules = new List<ForwardingRule>();

        public ChannelMessageForwarder(EventBus eventBus, SecurityContext securityContext)
        {
            _eventBus = eventBus;
            _securityContext = securityContext;
            // Configure runs here so the rule list is complete before any message can be forwarded
            // or translated.
            Configure();
        }

        /// <summary>
        /// Registers exactly one rule per message type. Two of them, ChannelMediaMessageRequest and
        /// ChannelImageMessageRequest, both yield ChannelMediaMessageArrived. No call passes a
        /// condition, so every rule here accepts every message of its type. Each event type needs a
        /// static FromResponse taking that message, otherwise building the event fails and is
        /// logged.
        /// </summary>
        private void Configure()
        {
            ForwardReceivedMessageAsEvent<UserJoinedNetworkResponseMessage, UserJoinedNetwork>();
            ForwardReceivedMessageAsEvent<OpenPrivateMessageChannelResponseMessage, PrivateMessageChannelOpened>();
            ForwardReceivedMessageAsEvent<OpenPrivateGroupChannelResponseMessage, PrivateGroupChannelOpened>();
            ForwardReceivedMessageAsEvent<OpenPatientGroupChannelResponseMessage, PatientGroupChannelOpened>();
            ForwardReceivedMessageAsEvent<OpenPublicGroupChannelResponseMessage, PublicGroupChannelOpened>();
            ForwardReceivedMessageAsEvent<ChannelTextMessageRequest, ChannelTextMessageArrived>();
            ForwardReceivedMessageAsEvent<ChannelMediaMessageRequest, ChannelMediaMessageArrived>();
            ForwardReceivedMessageAsEvent<ChannelImageMessageRequest, ChannelMediaMessageArrived>();
            ForwardReceivedMessageAsEvent<ChannelContactSharingMessageRequest, ChannelContactSharingMessageArrived>();
            ForwardReceivedMessageAsEvent<ChannelDeleteMessageRequest, ChannelDeleteMessageArrived>();
            ForwardReceivedMessageAsEvent<ChannelMessageAcknowledgementRequest, ChannelMessageDelivered>();
            ForwardReceivedMessageAsEvent<ChannelMessageReadRequest, ChannelMessageRead>();
            ForwardReceivedMessageAsEvent<ChannelMessagesReadRequest, ChannelMessagesRead>();
            ForwardReceivedMessageAsEvent<UserIdentifiedOnNetworkResponseMessage, UserIdentifiedOnNetwork>();
            ForwardReceivedMessageAsEvent<PrivateGroupJoinResponseMessage, PrivateGroupMemberJoined>();
            ForwardReceivedMessageAsEvent<PrivateGroupLeaveResponseMessage, PrivateGroupMemberLeft>();
            ForwardReceivedMessageAsEvent<PrivateGroupYouLeftResponseMessage, PrivateGroupMemberYouLeft>();
            ForwardReceivedMessageAsEvent<SystemCommandResponse, SystemCommand>();
            ForwardReceivedMessageAsEvent<ChannelHistoryMessagesResponse, ChannelHistoryMessagesArrived>();
            ForwardReceivedMessageAsEvent<ChannelPinnedMediaMessageRequest, ChannelPinnedMediaMessageArrived>();
            ForwardReceivedMessageAsEvent<ChannelPinnedMediaRemovedMessageRequest, ChannelPinnedMediaRemovedMessageArrived>();
            ForwardReceivedMessageAsEvent<PrivateGroupBroadcastHistoryResponse, PrivateGroupBroadcastHistoryReceived>();
            ForwardReceivedMessageAsEvent<PatientGroupBroadcastHistoryResponse, PatientGroupBroadcastHistoryReceived>();
            ForwardReceivedMessageAsEvent<PatientGroupJoinResponseMessage, PatientGroupMemberJoined>();
            ForwardReceivedMessageAsEvent<PatientGroupLeaveResponseMessage, PatientGroupMemberLeft>();
            ForwardReceivedMessageAsEvent<PatientGroupYouLeftResponseMessage, PatientGroupMemberYouLeft>();
            ForwardReceivedMessageAsEvent<PatientGroupRenameResponseMessage, PatientGroupRenamed>();
            ForwardReceivedMessageAsEvent<PatientGroupUpdateDetailResponseMessage, PatientGroupDetailUpdated>();
            ForwardReceivedMessageAsEvent<PrivateGroupAdminDemotedResponseMessage, PrivateGroupAdminDemoted>();
            ForwardReceivedMessageAsEvent<PrivateGroupAdminPromotedResponseMessage, PrivateGroupAdminPromoted>();
            ForwardReceivedMessageAsEvent<PrivateGroupRenameResponseMessage, PrivateGroupRenamed>();
            ForwardReceivedMessageAsEvent<PrivateGroupChangeTopicResponseMessage, PrivateGroupTopicUpdated>();
            ForwardReceivedMessageAsEvent<PatientGroupAdminDemotedResponseMessage, PatientGroupAdminDemoted>();
            ForwardReceivedMessageAsEvent<PatientGroupAdminPromotedResponseMessage, PatientGroupAdminPromoted>();
            ForwardReceivedMessageAsEvent<PatientGroupCloseResponseMessage, PatientGroupClosed>();
            ForwardReceivedMessageAsEvent<PublicGroupJoinResponseMessage, PublicGroupMemberJoined>();
            // For example, a RestoreMessageHistoryResponseMessage becomes a RestoreMessageHistory
            // through that type's FromResponse, which copies the payload's network id, user id and
            // channel id list.
            ForwardReceivedMessageAsEvent<RestoreMessageHistoryResponseMessage, RestoreMessageHistory>();
            ForwardReceivedMessageAsEvent<UserLeftNetworkResponseMessage, UserLeftNetwork>();
            ForwardReceivedMessageAsEvent<PatientCaseFlaggedResponseMessage, PatientCaseFlagged>();
            ForwardReceivedMessageAsEvent<ChannelInteractiveMessageResponseMessage, ChannelInteractiveMessageArrived>();
        }

        /// <summary>
        /// Adds a rule unless the same message and event pair is already registered, so repeating a
        /// registration has no effect. The stored condition accepts everything when none is given.
        /// Otherwise it casts the object to TMessage before testing, and that cast throws for an
        /// object of another type.
        /// </summary>
        private void ForwardReceivedMessageAsEvent<TMessage, TEvent>(Func<TMessage, bool> condition = null)
        {
            // Duplicates are judged on both types together, so one message type can still gain a
            // rule for a different event type.
            if (_forwardingRules.Any(n => n.From == typeof(TMessage) && n.To == typeof(TEvent)))
            {
                return;
            }

            _forwardingRules.Add(new ForwardingRule(typeof(TMessage), typeof(TEvent),
                o => condition == null || condition((TMessage)o)));
        }


        /// <summary>
        /// Builds and publishes an event for each rule registered for messageType whose condition
        /// accepts the message; with no matching rule nothing happens. messageType is compared for
        /// exact equality, so a base or derived type finds no rule.
        /// </summary>
        public void ForwardMessageAsEvent(Type messageType, object decodedMessage)
        {
            // The try wraps the whole loop, so an exception from one rule skips any later rules
            // for the same message and is only logged.
            try
            {
                foreach (var forwardingRule in _forwardingRules.Where(n => n.From == messageType))
                {
                    if (forwardingRule.Condition(decodedMessage))
                    {
                        object eventInstance = null;
                        try
                        {
                            // Finds the FromResponse declared on the event type and calls it as a
                            // static method. With several overloads this lookup throws
                            // AmbiguousMatchException. With none, it returns null and the call
                            // throws NullReferenceException.
                            eventInstance = forwardingRule.To.GetTypeInfo().GetDeclaredMethod("FromResponse").Invoke(null, new[] { decodedMessage });
                        }
                        catch (Exception lookupException) when (!(lookupException is TargetInvocationException))
                        {
                            // The filter sends exceptions thrown inside FromResponse itself, which
                            // reflection wraps in TargetInvocationException, straight to the outer
                            // handler, so only lookup failures arrive here. This fallback picks
                            // the first FromResponse with a parameter of exactly the message's
                            // runtime type. If there is none, FirstOrDefault yields null and
                            // Invoke throws, which the outer handler logs.
                            eventInstance = forwardingRule.To.GetTypeInfo().DeclaredMethods
                                .FirstOrDefault(n => n.Name == "FromResponse" && n.GetParameters().Any(p => p.ParameterType == decodedMessage.GetType()))
                                .Invoke(null, new[] { decodedMessage });
                        }

                        // A FromResponse that returns null leads to nothing being published.
                        if (eventInstance != null)
                        {
                            // Publishes under the type of the object FromResponse returned, which
                            // need not be the rule's To type.
                            _eventBus.Publish(eventInstance.GetType(), eventInstance);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only logged; the caller gets no sign that forwarding failed.
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds the event for a message without publishing it. Only the first rule for
        /// messageType is used. Null is returned when there is no rule, the condition rejects the
        /// message, FromResponse returns null, or any step throws, which is also logged.
        /// </summary>
        public object TranslateMessageToEvent(Type messageType, object decodedMessage)
        {
            try
            {
                // With the rules Configure builds, each message type has one rule, so this picks
                // the same rule ForwardMessageAsEvent would use.
                var o = _forwardingRules.FirstOrDefault(n => n.From == messageType);
                if (o != null && o.Condition(decodedMessage))
                {
                    object eventInstance = null;
                    try
                    {
                        // Same lookup and fallback as in ForwardMessageAsEvent; the two must stay
                        // in step for translation and forwarding to agree.
                        eventInstance = o.To.GetTypeInfo().GetDeclaredMethod("FromResponse").Invoke(null, new[] { decodedMessage });
                    }
                    catch (Exception lookupException) when (!(lookupException is TargetInvocationException))
                    {
                        eventInstance = o.To.GetTypeInfo().DeclaredMethods
                            .FirstOrDefault(n => n.Name == "FromResponse" && n.GetParameters().Any(p => p.ParameterType == decodedMessage.GetType()))
                            .Invoke(null, new[] { decodedMessage });
                    }

                    return eventInstance;
                }

                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Immutable pairing of a message type, an event type and a filter. The filter takes object
        /// so that rules for different message types fit in one list.
        /// </summary>
        private class ForwardingRule
        {
            public ForwardingRule(Type from, Type to, Func<object, bool> condition)
            {
                From = from;
                To = to;
                Condition = condition;
            }

            public Type From { get; }
            public Type To { get; }
            public Func<object, bool> Condition { get; }
        }
    }
}
