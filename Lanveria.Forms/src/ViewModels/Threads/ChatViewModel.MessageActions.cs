/*
 * Reacts to channel events for the open chat and decides which actions the message menu offers.
 * The event handlers find the affected MessageModel in Messages by id and update its State, or
 * build a new model through _messageController and add it. Each handler catches and logs its own
 * exceptions, so no exception leaves it. The Can* predicates locate the model with IndexOf, return
 * false when it is not in the list, then test message type, the system, own-user and deleted
 * flags, and the channel type. The action methods call the channel manager, media service or
 * repositories to resend, delete, quote, share or mute.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Forms.ViewModels;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Threads;

using Xamarin.Forms;
using Xamarin.Essentials;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Forms.Services;

namespace Lanveria.Forms.ViewModels.Threads
{
	public partial class ChatViewModel : BaseViewModel
	{
		/// <summary>
		/// Ignores pins for other channels. The event is turned into a ChannelPinnedMediaMessage
		/// marked Sent, with TimeSent used for both timestamps. A null SenderUserId marks a system
		/// message, which keeps the fixed sender name and sets the last BuildMessage flag.
		/// Otherwise the handle comes from dus.GetUserHandle. The own-user flag is true when the
		/// sender is the signed-in user. The built model is added through AddHandlerMessage before
		/// ReadChannel is called.
		/// </summary>
		private void Handler(ChannelPinnedMediaMessageReceived msg)
        {
            try
            {
                if (msg.ChannelId != Thread.ChannelId)
                {
                    return;
                }

                var pinMessage = new ChannelPinnedMediaMessage(
                       msg.Id,
                       msg.ChannelId,
                       null,
                       msg.SenderUserId,
                       msg.SharedMediaId,
                       msg.TimeSent,
                       msg.TimeSent,
                       msg.PinTitle,
                       ChannelMessageState.Sent.ToString()
                   );
                string senderName = "Lanveria";
                if (msg.SenderUserId != null)
                    senderName = dus.GetUserHandle(Thread.NetworkId, msg.SenderUserId);

                var m = _messageController.BuildMessage(
                    Thread,
                    pinMessage,
                    senderName,
                    msg.SenderUserId == _securityContext.UserId,
                    msg.SenderUserId == null
                );

                AddHandlerMessage(m);
                ReadChannel();
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// Replays a history batch through the single-message Handler overloads, choosing by
        /// runtime type and keeping batch order. Message types other than the four tested are
        /// skipped. The try wraps the whole loop, so an exception that escapes any of those
        /// overloads stops the rest of the batch.
        /// </summary>
        private void Handler(ChannelHistoryMessagesReceived evt)
        {
            try
            {
                foreach (ChannelMessageReceived message in evt.Messages)
                {
                    //************* Text Message Received ******************************
                    if (message is ChannelTextMessageReceived)
                    {
                        Handler((ChannelTextMessageReceived)message);
                    }
                    //************* Image Message Received ******************************
                    else if (message is ChannelMediaMessageReceived)
                    {
                        Handler((ChannelMediaMessageReceived)message);
                    }
                    //************* Interactive Message Received ******************************
                    else if (message is ChannelInteractiveMessageReceived)
                    {
                        Handler((ChannelInteractiveMessageReceived)message);
                    }
                    //************* Contact Sharing Message Received ******************************
                    else if (message is ChannelContactSharingMessageReceived)
                    {
                        Handler((ChannelContactSharingMessageReceived)message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// State only moves up to Sent: a message already Delivered or Read keeps its state, so a
        /// late sent acknowledgement cannot downgrade it. For example, Sending becomes Sent while
        /// Read stays Read. Ids not in Messages are ignored.
        /// </summary>
        private void Handler(ChannelMessageSent e)
        {
            try
            {
                //Find message in list
                var message = Messages.FirstOrDefault(n => n.Id == e.MessageId);
                //update state, but only if not yet delivered
                if (message != null && message.State != ChannelMessageState.Read && message.State != ChannelMessageState.Delivered)
                {
                    message.State = ChannelMessageState.Sent;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// Delivery is applied only in private-message channels. A message already Read is not
        /// moved back to Delivered.
        /// </summary>
        private void Handler(ChannelMessageDelivered e)
        {
            try
            {
                if (ChannelType == typeof(PrivateMessageChannel))
                {
                    //Find message in list
                    var message = Messages.FirstOrDefault(n => n.Id == e.MessageId);
                    //update state, but only if not yet read
                    if (message != null && message.State != ChannelMessageState.Read)
                    {
                        message.State = ChannelMessageState.Delivered;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// This handler is async void because it awaits the delay; its exceptions are caught
        /// inside. The shown model is flagged deleted, then the stored message is reloaded from the
        /// channel manager and rebuilt with the same sender-name and system rules as the pin
        /// handler. The old model is swapped for the rebuilt one by removing it and inserting the
        /// new one with DoCompare.
        /// </summary>
        private async void Handler(ChannelDeleteMessageReceived e)
        {
            try
            {
                var m = Messages.FirstOrDefault(n => n.Id == e.OriginalMessageId);
                if (m != null)
                {
                    m.IsDeleted = true;
                    var message = _channelManager.GetChannelMessage(m.Id);
                    var newMessage = _messageController.BuildMessage(
                        Thread,
                        message,
                        message.SenderUserId != null ? dus.GetUserHandle(Thread.NetworkId, message.SenderUserId) : "Lanveria",
                        message.SenderUserId == _securityContext.UserId,
                        message.SenderUserId == null
                    );

                    MessagesRemove(m);
                    MessagesAddSorted(newMessage);
                    await Task.Delay(300);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// Marks every listed message Read, but only in private-message channels; ids not found in
        /// Messages are skipped.
        /// </summary>
        private void Handler(ChannelMessagesRead e)
        {
            try
            {
                if (ChannelType == typeof(PrivateMessageChannel))
                {
                    foreach (var messageId in e.MessageIds)
                    {
                        //Find message in list
                        var message = Messages.FirstOrDefault(n => n.Id == messageId);
                        //update state
                        if (message != null && ChannelType == typeof(PrivateMessageChannel))
                            message.State = ChannelMessageState.Read;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// Unlike the private-channel delivery handler, this sets Delivered whatever the current
        /// state and does not check the channel type.
        /// </summary>
        private void Handler(GroupChannelMessageDelivered e)
        {
            try
            {
                //Find message in list

                var message = Messages.FirstOrDefault(n => n.Id == e.MessageId);
                //update state
                if (message != null)
                    message.State = ChannelMessageState.Delivered;
            }
            catch (Exception ex)
            {
                // The null-conditional id and the null test keep this diagnostic line from
                // throwing when the event itself is null.
                LogManager.Debug($"GroupChannelMessageDelivered.MessageId = {e?.MessageId}, GroupChannelMessageDelivered is null = {e == null}");
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        private void Handler(GroupChannelMessageRead e)
        {
            try
            {
                //Find message in list
                var message = Messages.FirstOrDefault(n => n.Id == e.MessageId);
                //update state
                if (message != null)
                    message.State = ChannelMessageState.Read;
            }
            catch (Exception ex)
            {
                LogManager.Info($"GroupChannelMessageRead contents::GroupChannelMessageRead is null={e == null}::MessageId={e?.MessageId}");
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// Sets Read whatever the current state, for any channel type.
        /// </summary>
        private void Handler(ChannelMessageRead e)
        {
            try
            {
                //Find message in list
                var message = Messages.FirstOrDefault(n => n.Id == e.MessageId);
                //update state
                if (message != null)
                    message.State = ChannelMessageState.Read;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// Failed is the state that CanResendMessage and ResendMessage require before they allow a
        /// resend.
        /// </summary>
        private void Handler(ChannelMessageSendFailed e)
        {
            try
            {
                //Find message in list
                var message = Messages.FirstOrDefault(n => n.Id == e.MessageId);
                //update state
                if (message != null)
                    message.State = ChannelMessageState.Failed;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }

        /// <summary>
        /// Indexes _messages by position directly. An out-of-range position throws inside the try,
        /// is logged and gives false.
        /// </summary>
        public bool IsImageMessage(int position)
        {
            try
            {
                return _messages[position].Message is ChannelMediaMessage && !_messages[position].IsDeleted;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "IsImageMessage");
                return false;
            }
        }

        public void GetImageForMessage(int position, Action<byte[]> callback)
        {
            var m = _messages[position].Message as ChannelMediaMessage;
            if (m == null)
                return;
        }

        public void GetImageForMessage(MessageModel message, Action<byte[]> callback)
        {
        }

        public void OpenMessageProperties(int position)
        {
            var message = _messages[position];
            if (message.IsHomeUser && message.State >= ChannelMessageState.Sent)
            {
            }
            else 
            {
                if (message.IsHomeUser)
                {
                }
            }
        }

        public void PinImage(MessageModel channelMessageViewModel)
        {
        }

        public bool CanOpen(MessageModel message)
        {
            if (!_appConfigRepository.GetCanSupportLargeArrays())
            {
                var m = message.Message as ChannelMediaMessage;
                return true;
            }

            return true;
        }

        /// <summary>
        /// Clears local notifications only when an ILocalNotificationService is registered;
        /// otherwise it does nothing.
        /// </summary>
        public void ClearNotifications()
        {
            var notificationService = DependencyService.Get<ILocalNotificationService>();
            if (notificationService.IsNull()) return;
            notificationService.ClearNotifications();
        }

        /// <summary>
        /// IsMuted changes only after the channel manager reports success, so a failed call leaves
        /// the displayed state as it was; Mute below follows the same rule.
        /// </summary>
        public async Task<bool> Unmute()
        {
            var success = await _channelManager.UnmuteChannel(Thread.ChannelId);
            if (success)
            {
                IsMuted = false;
                return true;
            }

            return false;
        }

        public async Task<bool> Mute()
        {
            var success = await _channelManager.MuteChannel(Thread.ChannelId);
            if (success)
            {
                IsMuted = true;
                return true;
            }

            return false;
        }

		/// <summary>
		/// Only text messages give copy text. MessageText is preferred, and FormattedMessageText is
		/// used when it is null. Every other case gives an empty string, which CopyTextCommand
		/// treats as nothing to copy.
		/// </summary>
		public string GetCopyText(MessageModel messageModel)
        {
            if (messageModel.Message is ChannelTextMessage)
            {
                if (messageModel.MessageText != null)
                {
                    return messageModel.MessageText;
                }
                else if (messageModel.FormattedMessageText != null)
                {
                    return messageModel.FormattedMessageText.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Copy is offered for non-system, non-deleted text messages that are still in Messages.
        /// Like most Can* checks, it re-reads the model from the list by its index.
        /// </summary>
        public bool CanCopyMessageContent(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            return Messages[messageIndex].Message is ChannelTextMessage && !Messages[messageIndex].IsSystemMessage && !Messages[messageIndex].IsDeleted;
        }

        /// <summary>
        /// Forwarding allows non-system, non-deleted text or media messages.
        /// </summary>
        public bool CanForwardMessage(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            if (Messages[messageIndex].Message is ChannelTextMessage ||
                Messages[messageIndex].Message is ChannelMediaMessage)
            {
                if (!Messages[messageIndex].IsSystemMessage && !Messages[messageIndex].IsDeleted)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Delivery reports are offered for non-system text, media or contact messages, and only in
        /// private group or patient group channels.
        /// </summary>
        public bool CanShowDeliveryReports(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            if (Messages[messageIndex].Message is ChannelTextMessage ||
                Messages[messageIndex].Message is ChannelMediaMessage ||
                Messages[messageIndex].Message is ChannelContactSharingMessage)
            {
                if (!Messages[messageIndex].IsSystemMessage && (Thread.ChannelType == typeof(PrivateGroupChannel) || Thread.ChannelType == typeof(PatientGroupChannel)))
                    return true;
            }

            return false;
        }

        public virtual bool DeliveryReportsEnabled() => true;

        /// <summary>
        /// Takes the limit from the security context's entry for this thread's network; when no
        /// network matches, the result is 0.
        /// </summary>
        public virtual int GetDeliveryReportLimit()
        {
            var network = _securityContext.Networks.FirstOrDefault(n => n.NetworkId == Thread.NetworkId);
            return network?.GroupDeliveryReportLimit ?? default(int);
        }

        public bool CanRequestForms()
        {
            return ChannelType == typeof(PatientGroupChannel);
        }

        /// <summary>
        /// Checklists need a patient group channel and a PreviewFeatures list for the network that
        /// contains pkg_checklists. A missing network or feature list gives false.
        /// </summary>
        public bool CanRequestChecklists()
        {
            if (ChannelType != typeof(PatientGroupChannel))
            {
                return false;
            }

            var network = _securityContext.Networks.FirstOrDefault(x => x.NetworkId == Thread.NetworkId);
            var availability = network?.PreviewFeatures?.Contains("pkg_checklists");
            return availability ?? false;
        }

        /// <summary>
        /// Resend is offered only for the user's own text or media messages in the Failed state,
        /// the same condition ResendMessage checks.
        /// </summary>
        public bool CanResendMessage(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            if (Messages[messageIndex].IsHomeUser)
            {
                if ((Messages[messageIndex].Message is ChannelMediaMessage || Messages[messageIndex].Message is ChannelTextMessage) && Messages[messageIndex].State == ChannelMessageState.Failed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Profiles are offered only for other users' non-system text, media or contact messages.
        /// </summary>
        public bool CanViewUserProfile(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            if (Messages[messageIndex].Message is ChannelTextMessage ||
                Messages[messageIndex].Message is ChannelMediaMessage ||
                Messages[messageIndex].Message is ChannelContactSharingMessage)
            {
                if (!Messages[messageIndex].IsSystemMessage && !Messages[messageIndex].IsHomeUser)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sharing is allowed for non-system media messages; this is the check that keeps
        /// DownloadMessage's cast to ChannelMediaMessage valid.
        /// </summary>
        public bool CanShareMessage(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            return Messages[messageIndex].Message is ChannelMediaMessage && !Messages[messageIndex].IsSystemMessage;
        }

        /// <summary>
        /// This index overload reads Messages directly, so an invalid index throws; the model
        /// overload below checks with IndexOf first.
        /// </summary>
        public bool CanAppendToCaseNotes(int messageIndex)
        {
            return Messages[messageIndex].Message is ChannelTextMessage && ChannelType == typeof(PatientGroupChannel) && !Messages[messageIndex].IsDeleted;
        }

        public bool CanAppendToCaseNotes(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            return CanAppendToCaseNotes(messageIndex);
        }

        /// <summary>
        /// Pinning to a case is for non-deleted media in patient group channels only.
        /// </summary>
        public bool CanPinToCase(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            return Messages[messageIndex].Message is ChannelMediaMessage && ChannelType == typeof(PatientGroupChannel) && !Messages[messageIndex].IsDeleted;
        }

        /// <summary>
        /// Pinning to pinned media is for non-deleted media in private group or private message
        /// channels, so it never overlaps with CanPinToCase.
        /// </summary>
        public bool CanPinToPinnedMedia(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            if (Messages[messageIndex].Message is ChannelMediaMessage)
            {
                if (ChannelType == typeof(PrivateGroupChannel) || ChannelType == typeof(PrivateMessageChannel))
                {
                    return !Messages[messageIndex].IsDeleted;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the user's own non-system text, media or contact messages that are not already
        /// deleted can be deleted.
        /// </summary>
        public bool CanDelete(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return false;

            if (Messages[messageIndex].Message is ChannelTextMessage ||
                Messages[messageIndex].Message is ChannelMediaMessage ||
                Messages[messageIndex].Message is ChannelContactSharingMessage)
            {
                if (!Messages[messageIndex].IsSystemMessage && Messages[messageIndex].IsHomeUser)
                    return !Messages[messageIndex].IsDeleted;
            }
            return false;
        }

        /// <summary>
        /// Unlike the other checks, this tests the model itself and does not require it to be in
        /// Messages.
        /// </summary>
        public bool CanQuote(MessageModel messageModel)
        {

            if (messageModel.Message is ChannelTextMessage ||
                messageModel.Message is ChannelMediaMessage)
            {
                if (!messageModel.IsSystemMessage && !messageModel.IsDeleted)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless the message is Failed. It first shows Sending, then the channel
        /// manager's resend result replaces that through SetNewState for text and media messages.
        /// </summary>
        public void ResendMessage(MessageModel message)
        {
            if (message != null)
            {
                if (message.State == ChannelMessageState.Failed)
                {
                    message.State = ChannelMessageState.Sending;
                    if (message.Message is ChannelTextMessage)
                    {
                        var state = _channelManager.ResendTextMessage(message.Id);
                        message.SetNewState(state);
                    }
                    else if (message.Message is ChannelMediaMessage)
                    {
                        var state = _channelManager.ResendMediaMessage(message.Id);
                        message.SetNewState(state);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a case-note line: the sender name, then the date in d MMM h:mm tt form in square
        /// brackets, then a colon and CRLF, then the message text. The line is appended to the
        /// patient group's case details for this channel.
        /// </summary>
        public void AppendToCaseDetails(int messageIndex)
        {
            var message = Messages[messageIndex];
            if (message != null)
            {
                var line = $"{message.SenderName} [{message.Date:d MMM h:mm tt}]:\r\n{message.MessageText}";
                Ioc.Get<PatientGroupChannelManager>().AppendToCaseDetails(Thread.ChannelId, line);
            }
        }

        public void PinToCase(MessageModel messageModel)
        {
            int messageIndex = Messages.IndexOf(messageModel);
            if (messageIndex == -1)
                return;

            var m = Messages[messageIndex].Message as ChannelMediaMessage;
            if (m == null)
                return;
        }

        /// <summary>
        /// Passes the id and the for-everyone flag to the channel manager. The shown list is not
        /// changed here.
        /// </summary>
        public void DeleteMessage(MessageModel messageModel, bool deleteforeveryone)
        {
            if (messageModel != null)
            {
                _channelManager.DeleteMessage(Thread.ChannelId, messageModel.Id, deleteforeveryone);
            }
        }

        /// <summary>
        /// Stores the quoted message in ReplyMessageModel and tells SetQuoteMessage whether it is
        /// media. RemoveQuoteMessage clears the stored quote.
        /// </summary>
        public void QuoteMessage(MessageModel messageModel)
        {
            if (messageModel != null)
            {
                ReplyMessageModel = new ReplyMessageModel { MessageModel = messageModel };
                if (messageModel.Message is ChannelMediaMessage)
                {
                    SetQuoteMessage(true);
                }
                else
                {
                    SetQuoteMessage(false);
                }
            }
        }

        /// <summary>
        /// The message is cast to ChannelMediaMessage, so a non-media message throws. Media with
        /// MIME type text/strings is skipped. Only after the user confirms that the item will lose
        /// encryption are the decrypted bytes fetched and written to the cache directory. They are
        /// then offered to the system share sheet with the stored file name as the title, and
        /// errors inside the callback are logged there.
        /// </summary>
        public async Task DownloadMessage(MessageModel messageModel)
        {
            if (messageModel != null)
            {
                var m = (ChannelMediaMessage)messageModel.Message;
                SharedMediaRepository _sharedMediaRepository = Ioc.Get<SharedMediaRepository>();
                SharedMedia SharedMedia = _sharedMediaRepository.Get(m.SharedMediaId);

                if (SharedMedia.MimeType == "text/strings")
                    return;

                var mimeType = Mime.FromMimeString(SharedMedia.MimeType);

                var result = await ShowConfirmationAlertAsync(
                    $"Unprotect {(mimeType.IsImage() ? "image" : "media item")}?",
                    $"Are you sure you want to share this {(mimeType.IsImage() ? "image" : "media item")}? If you do, it will no longer be protected by Lanveria encryption.",
                    "Yes, I'm Sure",
                    "Cancel"
                );

                if (!result)
                    return;

                _mediaService.RetrieveUnencryptedMediaContent(
                    SharedMedia.Id,
                    async (filedata) =>
                    {
                        try
                        {
                            var ext = mimeType.Extensions.FirstOrDefault();
                            // The file name is the current tick count plus the first extension of
                            // the MIME type; ticks 123 with ".jpg" give "123.jpg". When the MIME
                            // type has no extensions, the name is the ticks alone.
                            var unencryptedFilename = $"{DateTime.Now.Ticks.ToString()}{ext}";

                            var unencryptedPath = Path.Combine(FileSystem.CacheDirectory, unencryptedFilename);

                            File.WriteAllBytes(unencryptedPath, filedata);

                            await Xamarin.Essentials.Share.RequestAsync(new ShareFileRequest
                            {
                                Title = SharedMedia.Filename,
                                File = new ShareFile(unencryptedPath)
                            });
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error(ex.Message, ex, callerMemberName: "DownloadMessage");
                        }
                    }
                );
            }
        }

        public void RemoveQuoteMessage()
        {
            ReplyMessageModel = null;
        }

        public virtual bool HasWritePermission() => true;

        /// <summary>
        /// Looks up the current channel for its server id and returns when none of the restore's
        /// server channel ids matches it.
        /// </summary>
        private void Handler(RestoreMessageHistory msg)
        {
            try
            {
                //Get the Channel Object
                var CurrentChannel = _channelDataView.GetById(Thread.ChannelId);

                //Check if this message targets our thread
                if (!msg.ServerChannelIds.Any(n => n == CurrentChannel.ServerChannelId))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, callerMemberName: "Handler");
            }
        }
    }
}
