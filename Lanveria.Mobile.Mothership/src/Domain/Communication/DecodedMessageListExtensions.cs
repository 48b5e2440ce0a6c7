/*
 * Tests or splits a list of decoded messages by the runtime type of each message's Content.
 * Because `is` matches subclasses and implemented interfaces, one interface argument can select
 * several message classes. A null Content never matches. The remove variants change the caller's
 * list in place and return what they took, so the list and the result together hold the original
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    /// <summary>
    /// Picks decoded messages by the type of their content (a class or an interface it implements).
    /// </summary>
    public static class DecodedMessageListExtensions
    {
        public static bool HasMessagesOfType<T>(this List<ChannelMessageDecoder.DecodedMessage> messages)
        {
            return messages.Any(n => n.Content is T);
        }

        /// <summary>
        /// The five type checks are or-ed, so a caller that needs fewer types can repeat one
        /// without changing the result.
        /// </summary>
        public static bool HasMessagesOfType<T1, T2, T3, T4, T5>(this List<ChannelMessageDecoder.DecodedMessage> messages)
        {
            return messages.Any(IsOfType<T1, T2, T3, T4, T5>);
        }

        /// <summary>
        /// Removes the messages whose content is a T from the list and returns them.
        /// </summary>
        public static List<ChannelMessageDecoder.DecodedMessage> RemoveMessagesOfType<T>(this List<ChannelMessageDecoder.DecodedMessage> messages)
        {
            return Remove(messages, n => n.Content is T);
        }

        public static List<ChannelMessageDecoder.DecodedMessage> RemoveMessagesOfTypes<T1, T2, T3, T4, T5>(this List<ChannelMessageDecoder.DecodedMessage> messages)
        {
            return Remove(messages, IsOfType<T1, T2, T3, T4, T5>);
        }

        private static bool IsOfType<T1, T2, T3, T4, T5>(ChannelMessageDecoder.DecodedMessage message)
        {
            return message.Content is T1 || message.Content is T2 || message.Content is T3 || message.Content is T4 || message.Content is T5;
        }

        private static List<ChannelMessageDecoder.DecodedMessage> Remove(List<ChannelMessageDecoder.DecodedMessage> messages, Func<ChannelMessageDecoder.DecodedMessage, bool> predicate)
        {
            // ToList runs the filter before RemoveAll. A lazy Where would be evaluated after the
            // removal and would come back empty.
            var removed = messages.Where(predicate).ToList();
            messages.RemoveAll(n => predicate(n));
            return removed;
        }
    }
}
