/*
 * SQLite row for a channel text message, with State held as the enum member name that
 * ChannelTextMessage parses back with Enum.Parse.
 */
using System;
using SQLite;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
  [Table("ChannelTextMessage")]
  public class ChannelTextMessageRecord
  {
    /// <summary>
    /// SQLite needs a parameterless constructor to build the rows it reads.
    /// </summary>
    public ChannelTextMessageRecord()
    {

    }

    public ChannelTextMessageRecord(string id, string channelId, string state, string serverChannelId,
              string senderUserId, string content, DateTime timeSent, DateTime timeReceived, bool isDeleted, string formattedContent, string replyToId, bool isMentioned)
    {
      Id = id;
      State = state;
      ChannelId = channelId;
      ServerChannelId = serverChannelId;
      SenderUserId = senderUserId;
      Content = content;
      TimeSent = timeSent;
      TimeReceived = timeReceived;
      IsDeleted = isDeleted;
      FormattedContent = formattedContent;
      ReplyToId = replyToId;
      IsMentioned = isMentioned;
    }

    /// <summary>
    /// Keyed by the message id itself, so there is one row per message.
    /// </summary>
    [PrimaryKey]
    public string Id { get; set; }
    public string State { get; set; }
    /// <summary>
    /// Indexed for lookups of a channel's messages by local channel id.
    /// </summary>
    [Indexed]
    public string ChannelId { get; set; }
    public string ServerChannelId { get; set; }
    public string SenderUserId { get; set; }
    public string Content { get; set; }
    /// <summary>
    /// ChannelTextMessage relabels an Unspecified kind read back from here as Local time.
    /// </summary>
    public DateTime TimeSent { get; set; }
    public DateTime TimeReceived { get; set; }
    public bool IsDeleted { get; set; }
    public string FormattedContent { get; set; }
    public string ReplyToId { get; set; }
    public bool IsMentioned { get; set; }
  }
}
