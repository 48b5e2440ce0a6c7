/*
 * Read-side queries over channel messages: single lookup, paged history, unread ids and counts,
 * and mentions. It also has bulk updates that mark given or system messages as read or ignored.
 */
using System;
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public interface ChannelMessageDataView
    {
        ChannelMessage Get(string id);
        List<ChannelMessage> GetHistoryByLocalId(string channelId, int count, bool ignoreSystemMessages);
        List<string> GetUnreadMessageIdsByServerId(string serverChannelId, string localUserId);
        void MarkSpecifiedUnreadMessagesAsRead(List<string> messageIds);
        void MarkSpecifiedUnreadMessagesAsIgnored(List<string> messageIds);
        void MarkSystemMessagesAsReadByChannelId(string serverChannelId);
        void MarkPinUnpinMessagesAsReadByChannelId(string serverChannelId); 
        int GetNumberOfMessagesInChannel(string channelId, bool ignoreSystemMessages);
        /// <summary>
        /// Pages backward using a separate cutoff date per message kind, so each kind can be paged
        /// from its own oldest loaded point.
        /// </summary>
        List<ChannelMessage> GetHistoryByLocalIdBeforeDate(string channelId, int count, DateTime textMessageDate, DateTime mediaMessageDate, DateTime pinnedMessageDate, DateTime pinnedMessageRemovedDate, DateTime ContactSharingMessageRemovedDate, DateTime interactiveMessageRemovedDate, bool ignoreSystemMessages);
        ChannelMessage GetMostRecentUnreadMessageForChannel(string channelId);
        int GetUnreadMessageCount(string localUserId);
        int GetUnreadMessageCountForChannel(string localUserId, string channelId);
        List<ChannelMessage> GetMentions(int count);
        List<ChannelMessage> GetMentionsBeforeDate(int count, DateTime lastMessageDate);
        int GetNumberOfMentions();
    }
}
