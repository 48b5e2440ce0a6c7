/*
 * SQLite row form of a channel message recipient, where the state is held as two flags, Delivered
 * and Read, that the recipient's bool constructor maps back to a state.
 */
using System;
using SQLite;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients
{
    [Table("ChannelMessageRecipient")]
    public class ChannelMessageRecipientRecord
    {
        /// <summary>
        /// SQLite needs a parameterless constructor to build the rows it reads.
        /// </summary>
        public ChannelMessageRecipientRecord()
        {
        }

        public ChannelMessageRecipientRecord(string messageId, int networkUserIncrementId, bool delivered, bool read, DateTime timeEffected, string serverChannelId)
        {
            MessageId = messageId;
            NetworkUserIncrementId = networkUserIncrementId;
            Delivered = delivered;
            Read = read;
            TimeEffected = timeEffected;
            ServerChannelId = serverChannelId;
        }

        /// <summary>
        /// Id is a surrogate key assigned on insert; nothing here makes a message and user pair
        /// unique.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string MessageId { get; set; }
        public int NetworkUserIncrementId { get; set; }
        public bool Delivered { get; set; }
        public bool Read { get; set; }
        public DateTime TimeEffected { get; set; }
        public string ServerChannelId { get; set; }
    }
}
