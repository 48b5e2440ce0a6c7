/*
 * Holds a two-way table between message classes and the wire strings carried in an envelope's
 * m_type field. With it, an incoming message's class can be found from its text, and an outgoing
 * class can be given its name. One shared instance is built on the first read of Mapping, and its
 * constructor fills both dictionaries together through Map. Lookups by string return null when the
 * string is unknown, while lookups by type throw.
 */
using System;
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.System;
using Lanveria.Mobile.Mothership.Domain.Users;

namespace Lanveria.Mobile.Mothership.Infrastructure.Protocol
{
    public class LanveriaMessageTypeMapping
    {
        private static LanveriaMessageTypeMapping _mapping;
        
        /// <summary>
        /// The first read creates the instance and stores it in _mapping, and later reads return
        /// that same instance. The public constructor can still build separate, independent tables.
        /// </summary>
        public static LanveriaMessageTypeMapping Mapping => _mapping = _mapping ?? new LanveriaMessageTypeMapping();

        /// <summary>
        /// Maps each type to its wire string and is read by GetString and the Type indexer.
        /// </summary>
        private readonly Dictionary<Type, string> lookup = new Dictionary<Type, string>();

        /// <summary>
        /// Maps each wire string to its type and is read by GetType and the string indexer.
        /// </summary>
        private readonly Dictionary<string, Type> reverseLookup = new Dictionary<string, Type>();

        public LanveriaMessageTypeMapping()
        {
            // Each type and each string may appear only once. Map uses Dictionary.Add, so a repeat
            // throws ArgumentException here, and the first read of Mapping then fails.
            Map<AuthenticationResponseMessage>("authentication_rsp");
            Map<UserJoinedNetworkResponseMessage>("join_network");
            Map<ChannelTextMessageRequest>("channel_text_message");
            // ChannelImageMessageRequest and ChannelMediaMessageRequest are separate entries with
            // separate strings, so both kinds of incoming message resolve.
            Map<ChannelImageMessageRequest>("channel_image_message");
            Map<ChannelMediaMessageRequest>("channel_media_message");
            Map<ChannelInteractiveMessageResponseMessage>("interactive_message");
            Map<ChannelContactSharingMessageRequest>("channel_vcard_message");
            Map<ChannelDeleteMessageRequest>("channel_delete_message");
            Map<OpenPrivateMessageChannelRequestMessage>("open_private_message_channel_req");
            Map<OpenPrivateMessageChannelResponseMessage>("join_private_message");
            Map<ChannelMessageAcknowledgementRequest>("channel_message_ack");
            Map<ChannelMessageReadRequest>("channel_message_read");
            Map<ChannelMessagesReadRequest>("channel_messages_read");
            Map<OpenPrivateGroupChannelRequestMessage>("open_private_group_channel_req");
            Map<OpenPrivateGroupChannelResponseMessage>("join_private_group");
            Map<OpenPatientGroupChannelResponseMessage>("join_patient_group");
            Map<PrivateGroupJoinResponseMessage>("join_private_group_broadcast");
            Map<PrivateGroupLeaveResponseMessage>("leave_private_group_broadcast");
            Map<PrivateGroupYouLeftResponseMessage>("leave_private_group");
            Map<CheckGroupNameResponseMessage>("chk_private_grp_channel_name");
            Map<UserIdentifiedOnNetworkResponseMessage>("identify_network_user");
            Map<OpenPublicGroupChannelResponseMessage>("open_public_group");
            Map<SystemCommandResponse>("sys_command");
            // The wire strings for the pinned media types still say "image", so match on the
            // string, not the class name, when tracing a message.
            Map<ChannelPinnedMediaMessageRequest>("channel_pinned_image_message");
            Map<ChannelPinnedMediaRemovedMessageRequest>("channel_pinned_image_removed_message");
            Map<PatientGroupCloseResponseMessage>("close_patient_group");
            Map<PatientGroupJoinResponseMessage>("join_patient_group_broadcast");
            Map<PatientGroupLeaveResponseMessage>("leave_patient_group_broadcast");
            Map<PatientGroupYouLeftResponseMessage>("leave_patient_group");
            Map<PatientGroupRenameResponseMessage>("change_name_patient_group_broadcast");
            Map<PatientGroupUpdateDetailResponseMessage>("set_detail_patient_group_broadcast");
            Map<PrivateGroupRenameResponseMessage>("change_name_private_group_broadcast");
            Map<PrivateGroupAdminPromotedResponseMessage>("promote_admin_private_group_broadcast");
            Map<PrivateGroupAdminDemotedResponseMessage>("demote_admin_private_group_broadcast");
            Map<PrivateGroupChangeTopicResponseMessage>("set_topic_private_group_broadcast");
            Map<PatientGroupAdminPromotedResponseMessage>("promote_admin_patient_group_broadcast");
            Map<PatientGroupAdminDemotedResponseMessage>("demote_admin_patient_group_broadcast");
            Map<JoinedToNewNetworkResponseMessage>("self_join_network");
            Map<GetPrivateGroupChannelDetailsResponseMessage>("private_group_by_member");
            Map<GetPatientGroupChannelDetailsResponseMessage>("patient_group_by_member");
            Map<PublicGroupJoinResponseMessage>("join_public_group");
            Map<RestoreMessageHistoryResponseMessage>("restore_message_history");
            Map<UserLeftNetworkResponseMessage>("left_network");
            Map<PatientCaseFlaggedResponseMessage>("flag_case_priority_patient_group_broadcast");
        }
        private void Map<T>(string messageTypeString)
        {
            // Both directions are written together so each stays the exact inverse of the other.
            lookup.Add(typeof(T), messageTypeString);
            reverseLookup.Add(messageTypeString, typeof(T));
        }

        public string GetString(Type type)
        {
            // Throws KeyNotFoundException for a type that was never mapped.
            return lookup[type];
        }

        public Type GetType(string messageType)
        {
            // Checking first turns an unknown string into null instead of an exception; for
            // example, "typing" returns null.
            if (!reverseLookup.ContainsKey(messageType))
            {
                return null;
            }
            return reverseLookup[messageType];
        }

        /// <summary>
        /// Delegates to GetType, so it also returns null for unknown strings.
        /// </summary>
        public Type this[string messageTypeString] => GetType(messageTypeString);

        /// <summary>
        /// Reads lookup directly, so like GetString it throws for an unmapped type.
        /// </summary>
        public string this[Type messageType] => lookup[messageType];
    }
}
