/*
 * Models one text message in a channel and builds the signed wire messages sent about it. Send
 * makes a fresh AES key, signs the payload, encodes it with that key and queues it on the channel
 * publisher under the message id, then marks the message Pending. SendAcknowledgement and
 * SendReadNotification build unencrypted signed receipts and queue them on a separate
 * acknowledgement channel at low priority. Deliver, Read, Fail and SendSucceed raise State through
 * a setter that ignores steps backwards, while ResendFailed writes the field directly.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
  public class ChannelTextMessage : ChannelMessage
  {
    /// <summary>
    /// Written directly only by ResendFailed; every other change goes through the forward-only
    /// setter.
    /// </summary>
    private ChannelMessageState _state;
    public string Id { get; }
    public ChannelMessageState State
    {
      get => _state;
      private set
      {
        // Only a value greater than the current one in enum order is kept, so a call naming an
        // earlier state is silently ignored.
        if (_state < value) _state = value;
      }
    }

    public string ChannelId { get; }

    public string ServerChannelId { get; private set; }
    public string SenderUserId { get; }
    public string Content { get; set; }
    public string FormattedContent { get; set; }
    public DateTime TimeSent { get; }
    public DateTime TimeReceived { get; }
    public bool IsDeleted { get; private set; }

    public string ReplyToId { get; private set; }
    public bool IsMentioned { get; private set; }

    public ChannelTextMessage(string id, string channelId, string serverChannelId, string senderUserId, string content,
            DateTime timeSent, DateTime timeReceived, string state, bool isDeleted, string formattedContent, string replyToId, bool isMentioned)
    {
      Id = id;
      ChannelId = channelId;
      ServerChannelId = serverChannelId;
      SenderUserId = senderUserId;
      Content = content;

      // An Unspecified kind is relabelled Local with ticks unchanged; other kinds are converted to
      // local time.
      TimeReceived = (timeReceived.Kind == DateTimeKind.Unspecified)
              ? new DateTime(timeReceived.Ticks, DateTimeKind.Local)
              : timeReceived.ToLocalTime();

      TimeSent = (timeSent.Kind == DateTimeKind.Unspecified)
                      ? new DateTime(timeSent.Ticks, DateTimeKind.Local)
                      : timeSent.ToLocalTime();

      // Enum.Parse throws on a null state or on a name that is not a ChannelMessageState member.
      State = (ChannelMessageState)Enum.Parse(typeof(ChannelMessageState), state);
      IsDeleted = isDeleted;
      FormattedContent = formattedContent;
      ReplyToId = replyToId;
      IsMentioned = isMentioned;
    }

    public void SendUnsent(ChannelPublisherService channelPublisherService, string serverChannelId, string encryptionKey, string signaturePrivateKey)
    {
      // Setting the server channel first matters because Send reads it for both the payload's
      // channel id and the queue target.
      ServerChannelId = serverChannelId;
      Send(channelPublisherService, encryptionKey, signaturePrivateKey);
    }

    public void Send(ChannelPublisherService channelPublisherService, string encryptionKey, string signaturePrivateKey)
    {
      try
      {
        // A new AES key for each message; the payload is encoded with an EncryptionKey built from
        // it, and payload_enc_key holds the result of passing it with the given encryption key to
        // LanveriaEncryption.Encrypt.
        var lanveriaKey = LanveriaSymmetricEncryption.GenerateAesKey();
        var message = new ChannelTextMessageRequest()
        {
          MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelTextMessageRequest)],
          SenderId = SenderUserId,
          IsEncrypted = true,
          Version = MessageVersion.VersionForSending,
          Content = new ChannelTextMessageRequest.ChannelTextMessageContent()
          {
            ChannelId = ServerChannelId,
            Content = Content,
            MessageId = Id,
            SenderUserId = SenderUserId,
            TimeSent = TimeSent,
            FormattedContent = FormattedContent,
            ReplyToId = ReplyToId
          },
          PayloadEncryptionKey = LanveriaEncryption.Encrypt(lanveriaKey, encryptionKey)
        };
        // Signing comes after Content is built because the digest reads Content.MessageId.
        message.Sign(signaturePrivateKey);

        // High priority and keyed by the message id, unlike receipts, which use low priority and a
        // fresh short guid.
        channelPublisherService.QueueMessageForSending(ServerChannelId, message.EncodeMessageWithEncryption(EncryptionKey.FromSymmetricKey(lanveriaKey, message.Version).Serialize()), Id, OutgoingMessagePriority.High);
        // Reached only if nothing above threw; on any exception the error is logged and swallowed
        // and State stays unchanged, with nothing returned to the caller.
        State = ChannelMessageState.Pending;
      }
      catch (Exception ex)
      {
        LogManager.Error(ex.Message, ex);
      }
    }

    public void ResendFailed()
    {
      // The only path that moves State backwards: Failed becomes Unsent, and any other state is
      // left alone.
      if (_state == ChannelMessageState.Failed)
        _state = ChannelMessageState.Unsent;
    }

    public void SendAcknowledgement(ChannelPublisherService channelPublisherService, string userId, string acknowledgementChannelId, string signaturePrivateKey)
    {
      // Receipts are not encrypted, carry the local clock as receive time and use the caller's
      // user id rather than the sender's.
      var message = new ChannelMessageAcknowledgementRequest()
      {
        MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessageAcknowledgementRequest)],
        SenderId = userId,
        IsEncrypted = false,
        Content = new ChannelMessageAcknowledgementRequest.ChannelMessageAcknowledgementContent()
        {
          ChannelId = ServerChannelId,
          MessageId = Id,
          UserId = userId,
          TimeReceived = DateTime.Now
        }
      };

      message.Sign(signaturePrivateKey);

      channelPublisherService.QueueMessageForSending(acknowledgementChannelId, message.EncodeMessage(), ShortGuid.NewGuid(), OutgoingMessagePriority.Low);
    }

    public void SendReadNotification(ChannelPublisherService channelPublisherService, string userId, string acknowledgementChannelId, string signaturePrivateKey)
    {
      // Unlike the acknowledgement, the read notice carries no time.
      var message = new ChannelMessageReadRequest()
      {
        MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessageReadRequest)],
        SenderId = userId,
        IsEncrypted = false,
        Content = new ChannelMessageReadRequest.ChannelMessageReadContent()
        {
          ChannelId = ServerChannelId,
          MessageId = Id,
          UserId = userId
        }
      };
      message.Sign(signaturePrivateKey);

      channelPublisherService.QueueMessageForSending(acknowledgementChannelId, message.EncodeMessage(), ShortGuid.NewGuid(), OutgoingMessagePriority.Low);

    }

    public void Deliver()
    {
      State = ChannelMessageState.Delivered;
    }

    public void Read()
    {
      State = ChannelMessageState.Read;
    }

    public void Fail()
    {
      State = ChannelMessageState.Failed;
    }

    public void SendSucceed()
    {
      State = ChannelMessageState.Sent;
    }

    public void MarkDeleted()
    {
      IsDeleted = true;
    }

    public void SetMentioned()
    {
      IsMentioned = true;
    }



  }
}
