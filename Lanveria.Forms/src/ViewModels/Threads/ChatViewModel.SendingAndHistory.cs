/*
 * Lets the user send contacts, gallery photos, camera photos, text and shared contacts into the
 * current thread, keeps an unsent draft for each channel, and loads message history from local
 * storage and from the server. Each attachment flow checks the platform permission first. It then
 * opens a modal view whose callback compresses or thumbnails the media and hands it to
 * _channelManager. The manager's per-message callback builds a MessageModel and passes it to
 * AddHandlerMessage. Text and contact sends build the model right away and insert it themselves.
 * LoadMessages reads stored history on a worker thread, subscribes the event handlers and then
 * calls PopulateMessages, while DoLoadChannelMessageHistory uses _submissionInProgress so that
 * only one server reload runs at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Lanveria.Forms.Controllers;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views;
using Lanveria.Forms.Views.PatientCase;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Shared.Media;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.ViewManagement;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Threads
{
    public partial class ChatViewModel : BaseViewModel
    {
        /// <summary>
        /// Lets the user pick a device contact and then choose which of its details to share;
        /// HandleContactSelect receives the selection from ContactSharingDetailSelectionView.
        /// </summary>
        private async Task GetContacts()
        {
            // Unknown status triggers a permission request and jumps to the Granted branch if it
            // succeeds. Every other non-granted status falls to default, which offers the Settings
            // prompt. The default label's position between the two cases does not affect matching.
            switch (await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.ContactsRead>())
            {
                case PermissionStatus.Unknown:
                    // A refused request ends the flow quietly, without the Settings prompt that
                    // default shows.
                    if (await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.ContactsRead>() != PermissionStatus.Granted)
                    {
                        return;
                    }

                    goto case PermissionStatus.Granted;

                default:
                    // Only confirming the alert opens the app's settings page; either answer ends
                    // the flow with nothing sent.
                    if (await ShowConfirmationAlertAsync("Share Contact", "Lanveria does not have access to your contacts. To enable access, go to Settings and turn on Contacts for Lanveria", "Settings", "Cancel", false))
                    {
                        AppInfo.ShowSettingsUI();
                    }

                    return;
                case PermissionStatus.Granted:
                    // A null result ends the flow with nothing shared.
                    var contactSharingDetails = await DependencyService.Get<IContactsService>().OpenContactPickerAndReturn(LoadContactType.All);
                    if (contactSharingDetails != null)
                    {
                        // Waits 300 ms after the picker returns before pushing the selection view
                        // modally.
                        await Task.Delay(300);
                        await NavigationService.NavigateModallyToAsync(new ContactSharingDetailSelectionView(contactSharingDetails, HandleContactSelect), true);
                    }

                    break;
            }
        }

        /// <summary>
        /// Picks up to 10 gallery photos. A single photo goes through ImageInfoView for a caption.
        /// Several photos go through MultiImageInfoView, and each photo is sent as its own media
        /// message.
        /// </summary>
        private async Task GetImages()
        {
            //dismiss keyboard to avoid crashes
            if (Device.RuntimePlatform == Device.iOS)
            {
                HideiOSKeyboard();
            }

            // Same permission pattern as GetContacts: Unknown requests access and continues to
            // Granted on success, and any other denied state offers the Settings page.
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Photos>();
            switch (status)
            {
                case PermissionStatus.Unknown:
                    if (await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Photos>() != PermissionStatus.Granted)
                    {
                        return;
                    }

                    goto case PermissionStatus.Granted;
                default:
                    if (await ShowConfirmationAlertAsync("Photos", "Lanveria does not have access to your photos. To enable access, go to Settings and turn on Photos for Lanveria", "Settings", "Cancel", false))
                    {
                        AppInfo.ShowSettingsUI();
                    }

                    return;
                case PermissionStatus.Granted:
                    // The picker is set not to keep metadata or rotate images, and caps the
                    // selection at 10 items.
                    var files = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions
                    {
                        SaveMetaData = false,
                        RotateImage = false
                    },
                    new MultiPickerOptions
                    {
                        MaximumImagesCount = 10,
                        AlbumSelectTitle = "Select Images",
                        BackButtonTitle = "Back",
                        BarStyle = MultiPickerBarStyle.Default,
                        DoneButtonTitle = "Done",
                        LoadingTitle = "Loading",
                        PhotoSelectTitle = "Selected"

                    })
                    ;

                    // A null or empty selection falls through to break, so nothing is sent.
                    if (files.IsNotNull())
                    {
                        if (files.Count >= 1)
                        {
                            if (files.Count == 1)
                            {
                                //single photo
                                var file = files.First();
                                var ImageUtils = DependencyService.Get<IImageUtilsService>();
                                // Passes the path with 700, 700 and 80 to the image service. The
                                // returned bytes are what gets previewed, thumbnailed and sent,
                                // not the original file.
                                var sourceMedia = ImageUtils.CompressImage(file.Path, 700, 700, 80);
                                var Filename = Path.GetFileName(file.Path);
                                var extension = Path.GetExtension(file.Path);
                                // An extension that Mime does not recognise falls back to
                                // image/png, so mimeType is never null here.
                                var mimeType = Mime.FromExtension(extension) ?? Mime.FromMimeString("image/png");
                                // UserIsInModal stays true until the caption callback has finished
                                // sending.
                                UserIsInModal = true;
                                // This view receives an ImageSource built from the compressed
                                // bytes, whereas TakePhoto passes the bytes directly.
                                await NavigationService.NavigateModallyToAsync(new ImageInfoView(ImageInfoTypes.New, ImageSourceHelper.GetImageSourceFromByteArray(sourceMedia), mimeType.MimeString, async (string caption) =>
                                {
                                    var thumbnail = ImageUtils.Thumbnail(sourceMedia, false);
                                    // The filename is replaced only when the path yields no name.
                                    // In that case the caption, cut to at most 30 characters,
                                    // becomes the name: a 45-character caption keeps its first 30.
                                    if (string.IsNullOrWhiteSpace(Filename) && !string.IsNullOrWhiteSpace(caption))
                                    {
                                        Filename = caption.Length > 30 ? caption.Substring(0, 30) : caption;
                                    }

                                    // The callback receives the ChannelMediaMessage the manager
                                    // created. A null SenderUserId marks the message as a system
                                    // message, and AddHandlerMessage ignores it if a model with
                                    // the same Id is already listed.
                                    await _channelManager.SendMediaMessage(Thread.ChannelId, sourceMedia, thumbnail, Filename, caption, mimeType, (ChannelMediaMessage msg) =>
                                    {
                                        MessageModel message = _messageController.BuildMessage(Thread, msg, dus.GetUserHandle(Thread.NetworkId, msg.SenderUserId), msg.SenderUserId == _securityContext.UserId, msg.SenderUserId == null);
                                        AddHandlerMessage(message);
                                    });

                                    UserIsInModal = false;

                                }, true), true);
                            }
                            else
                            {
                                //multiple photo selection
                                var mediaToSend = new List<SendMediaDataModel>();
                                var ImageUtils = DependencyService.Get<IImageUtilsService>();
                                foreach (var pickedFile in files)
                                {
                                    var compressedMedia = ImageUtils.CompressImage(pickedFile.Path, 700, 700, 80);
                                    var pickedFilename = Path.GetFileName(pickedFile.Path);
                                    var pickedMimeType = Mime.FromExtension(Path.GetExtension(pickedFile.Path)) ?? Mime.FromMimeString("image/png");
                                    mediaToSend.Add(new SendMediaDataModel(compressedMedia, pickedFilename, pickedMimeType));
                                }

                                if (mediaToSend.Count > 0)
                                {
                                    try
                                    {
                                        await NavigationService.NavigateModallyToAsync(new MultiImageInfoView(mediaToSend, async (List<SendMediaDataDisplayModel> sendMediaDataList) =>
                                        {
                                            try
                                            {
                                                // IsBusy covers the whole batch, and finally clears
                                                // it and its title even if a send throws.
                                                IsBusy = true;
                                                IsBusyTitle = "Sending selected Media";
                                                foreach (var media in sendMediaDataList)
                                                {
                                                    var mediaData = media.SendMediaDataModel.MediaData;
                                                    byte[] thumbnail = null;
                                                    var mediaFilename = media.SendMediaDataModel.Filename;
                                                    // Only image MIME types get a thumbnail; any other
                                                    // type is sent with a null thumbnail.
                                                    if (media.SendMediaDataModel.MimeType.IsImage())
                                                    {
                                                        thumbnail = ImageUtils.Thumbnail(mediaData, false);
                                                    }

                                                    // Same 30-character caption fallback as the
                                                    // single-photo path, applied to each item.
                                                    if (string.IsNullOrWhiteSpace(mediaFilename) && !string.IsNullOrWhiteSpace(media.Caption))
                                                    {
                                                        mediaFilename = media.Caption.Length > 30 ? media.Caption.Substring(0, 30) : media.Caption;
                                                    }

                                                    // Items are awaited one after another. An exception
                                                    // stops the remaining items, because the catch sits
                                                    // outside the loop.
                                                    await _channelManager.SendMediaMessage(Thread.ChannelId, mediaData, thumbnail, mediaFilename, media.Caption, media.SendMediaDataModel.MimeType, (ChannelMediaMessage msg) =>
                                                    {
                                                        MessageModel message = _messageController.BuildMessage(Thread, msg, dus.GetUserHandle(Thread.NetworkId, msg.SenderUserId), msg.SenderUserId == _securityContext.UserId, msg.SenderUserId == null);
                                                        AddHandlerMessage(message);
                                                    });
                                                }
                                            }
                                            catch (Exception sendException)
                                            {
                                                LogManager.Error(sendException.Message, sendException);
                                            }
                                            finally
                                            {
                                                IsBusyTitle = string.Empty;
                                                IsBusy = false;
                                            }
                                        }, true), true);
                                    }
                                    catch (Exception ex)
                                    {
                                        // This catch covers only opening the view; failures during
                                        // sending are caught inside the callback.
                                        LogManager.Error(ex.Message, ex);
                                    }
                                }
                            }
                        }
                    }


                    break;
            }
        }

        /// <summary>
        /// On UWP the form URL opens inside the app in FormsDisplayView. On other platforms it
        /// opens through Xamarin.Essentials Browser.
        /// </summary>
        private async Task OpenForm(InteractiveMessageModel interactiveMessageModel)
        {
            if (Device.RuntimePlatform == "UWP")
            {
                await NavigationService.NavigateModallyToAsync(new FormsDisplayView(Thread, interactiveMessageModel.URL), true);
                return;
            }
            else
            {
                await Browser.OpenAsync(interactiveMessageModel.URL);
            }
        }

        /// <summary>
        /// Takes one camera photo, compresses it and sends it with a caption from ImageInfoView.
        /// IsBusy blocks re-entry while the flow runs, and each return in the switch clears it.
        /// </summary>
        private async Task TakePhoto()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            //dismiss keyboard to avoid crashes
            if (Device.RuntimePlatform == Device.iOS)
            {
                HideiOSKeyboard();
            }

            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
            switch (status)
            {
                case PermissionStatus.Unknown:
                    // A refused request clears IsBusy before returning, so the camera button works
                    // again.
                    if (await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>() != PermissionStatus.Granted)
                    {
                        IsBusy = false;
                        return;
                    }
                    goto case PermissionStatus.Granted;
                default:
                    if (await ShowConfirmationAlertAsync("Camera", "Lanveria does not have access to your camera. To enable access, go to phone Settings and turn on Camera permission for Lanveria", "Settings", "Cancel", false))
                    {
                        AppInfo.ShowSettingsUI();
                    }

                    IsBusy = false;
                    return;
                case PermissionStatus.Granted:
                    MediaFile photo = null;
                    try
                    {
                        // Cropping, metadata saving and rotation are turned off. A camera
                        // exception is logged and leaves photo null, so the send steps are
                        // skipped.
                        photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            AllowCropping = false,
                            SaveMetaData = false,
                            RotateImage = false
                        });
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error(ex.Message, ex);
                    }

                    if (photo.IsNotNull())
                    {
                        var ImageUtils = DependencyService.Get<IImageUtilsService>();
                        // Same compression parameters and PNG fallback as the gallery path.
                        var sourceMedia = ImageUtils.CompressImage(photo.Path, 700, 700, 80);
                        var Filename = Path.GetFileName(photo.Path);
                        var extension = Path.GetExtension(photo.Path);
                        var mimeType = Mime.FromExtension(extension) ?? Mime.FromMimeString("image/png");
                        UserIsInModal = true;
                        // ImageInfoView gets the compressed byte array here, not an ImageSource.
                        await NavigationService.NavigateModallyToAsync(new ImageInfoView(ImageInfoTypes.New, sourceMedia, mimeType.MimeString, async (string caption) =>
                        {
                            var thumbnail = ImageUtils.Thumbnail(sourceMedia, false);
                            // The filename falls back to at most the first 30 characters of the
                            // caption when the photo path yields no name.
                            if (string.IsNullOrWhiteSpace(Filename) && !string.IsNullOrWhiteSpace(caption))
                            {
                                Filename = caption.Length > 30 ? caption.Substring(0, 30) : caption;
                            }
                            await _channelManager.SendMediaMessage(Thread.ChannelId, sourceMedia, thumbnail, Filename, caption, mimeType, (ChannelMediaMessage msg) =>
                            {
                                MessageModel message = _messageController.BuildMessage(Thread, msg, dus.GetUserHandle(Thread.NetworkId, msg.SenderUserId), msg.SenderUserId == _securityContext.UserId, msg.SenderUserId == null);
                                AddHandlerMessage(message);
                            });
                            UserIsInModal = false;

                        }, true), true);
                    }

                    // IsBusy is cleared once the modal navigation has been awaited.
                    IsBusy = false;
                    return;
            }
        }

        /// <summary>
        /// Does nothing for threads that are not patient care. Otherwise it shows the loading
        /// overlay, opens the case details for this channel and hides the overlay afterwards.
        /// </summary>
        private async Task GoToPatientCase()
        {
            if (IsPatientCare)
            {
                await ShowLoading(false);
                var Patient = new PatientCaseModel();
                // The stored PatientGroupChannel is looked up by the thread's local ChannelId and
                // attached to the case model before navigation.
                PatientGroupChannel CurrentFile = _patientGroupChannelRepository.GetById(Thread.ChannelId);

                if (Patient == null)
                {
                    Patient = new PatientCaseModel(CurrentFile);
                }
                else
                {
                    Patient.SetChannel(CurrentFile);
                }


                await NavigationService.NavigateModallyBetweenCaseAndThreadAsync(new PatientCaseDetailsView(Thread, Patient), true);
                await HideLoading();
            }
        }

        /// <summary>
        /// Drafts live in the shared ApplicationViewState.Drafts dictionary keyed by ChannelId. A
        /// later save for the same channel overwrites the earlier draft.
        /// </summary>
        public void SaveDraft(string draft)
        {
            if (!ApplicationViewState.Drafts.ContainsKey(Thread.ChannelId))
            {
                ApplicationViewState.Drafts.Add(Thread.ChannelId, draft);
            }
            else
            {
                ApplicationViewState.Drafts[Thread.ChannelId] = draft;
            }
        }

        /// <summary>
        /// Returns null when the channel has no saved draft.
        /// </summary>
        public string GetDraft()
        {
            if (ApplicationViewState.Drafts.ContainsKey(Thread.ChannelId))
            {
                return ApplicationViewState.Drafts[Thread.ChannelId];
            }
            return null;
        }

        /// <summary>
        /// Retries the server history reload until it succeeds or the user answers No. Both exits
        /// set messagesloaded to true, so the method always returns true.
        /// </summary>
        public async Task<bool> LoadChannelMessageHistory()
        {
            bool messagesloaded = false;
            while (!messagesloaded)
            {
                messagesloaded = await DoLoadChannelMessageHistory();
                if (!messagesloaded)
                {
                    if (!await ShowConfirmationAlertAsync("Unable to load previous Messages", "We were unable to load previous messages for this thread, would you like to retry?", "Yes", "No", false))
                    {
                        messagesloaded = true;
                    }
                }
            }
            return messagesloaded;
        }

        /// <summary>
        /// Reloads history from the server and drives the Loading spinner of the LoadMessagesModel
        /// button. It returns true on success or when another reload already holds the lock, and
        /// false on failure.
        /// </summary>
        private async Task<bool> DoLoadChannelMessageHistory()
        {
            bool result = false;
            // The first LoadMessagesModel in Messages is the load-earlier button added by
            // ShowRetrieveMessages.
            LoadMessagesModel loadMessageModel = Messages.OfType<LoadMessagesModel>().FirstOrDefault();
            loadMessageModel.Loading = true;
            // Interlocked.Exchange sets the flag to 1 and returns its previous value. A previous
            // value of 1 means a reload is already running, so this call returns true at once and
            // the retry loop does not prompt the user.
            if (Interlocked.Exchange(ref _submissionInProgress, 1) == 0)
            {
                try
                {
                    var channel = _channelDataView.GetById(Thread.ChannelId) as Lanveria.Mobile.Mothership.Domain.Channels.UserChannel;
                    // The callback receives the number of messages the reload produced. A positive
                    // count refreshes PendingHistoryReload from the stored channel and removes the
                    // button when that value is 1. A count of zero stops the spinner on the
                    // current button.
                    result = await _channelManager.ReloadMessageHistoryInChat(channel, (int messageCount) =>
                    {
                        LogManager.Debug($"in result of ReloadMessageHistory for {Thread.ChannelId} number messages {messageCount}");
                        if (messageCount > 0)
                        {
                            // If the stored channel is not a UserChannel, the current
                            // PendingHistoryReload is kept.
                            PendingHistoryReload = (_channelDataView.GetById(Thread.ChannelId) as Lanveria.Mobile.Mothership.Domain.Channels.UserChannel)?.PendingHistoryReload ?? PendingHistoryReload;

                            if (PendingHistoryReload == 1) MessagesRemove(loadMessageModel);
                        }
                        else
                        {
                            loadMessageModel = Messages.OfType<LoadMessagesModel>().FirstOrDefault();
                            if (loadMessageModel != null)
                            {
                                loadMessageModel.Loading = false;
                            }
                        }
                    });
                    // Returning here still runs finally, which releases the flag and stops the
                    // spinner when result is false.
                    return result;
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                    loadMessageModel = Messages.OfType<LoadMessagesModel>().FirstOrDefault();
                    if (loadMessageModel != null)
                    {
                        loadMessageModel.Loading = false;
                    }
                }
                finally
                {
                    // A false result, whether returned by the manager or left by a caught
                    // exception, stops the spinner on whichever button is present now.
                    if (!result)
                    {
                        loadMessageModel = Messages.OfType<LoadMessagesModel>().FirstOrDefault();
                        if (loadMessageModel != null)
                        {
                            loadMessageModel.Loading = false;
                        }
                    }
                    // Releases the lock so the next reload attempt can run.
                    Interlocked.Exchange(ref _submissionInProgress, 0);
                }
            }
            else
            {
                return true;
            }
            // This line is reached only after the catch, with result still false, so
            // LoadChannelMessageHistory asks the user to retry.
            return false;
        }

        /// <summary>
        /// Sends the composed text as a text message and inserts its model into the list at once.
        /// The input is cleared and the list scrolled to the latest message whether or not a
        /// message was sent.
        /// </summary>
        private void SendTextMessage()
        {
            try
            {
                // Only trailing whitespace is trimmed, so a message of spaces becomes empty and is
                // not sent.
                Message = Message.TrimEnd();
                if (Message.Length > 0)
                {
                    // Item1 is the content sent with any leading mention in wire form. Item2 is
                    // the display form, or empty when it has no mention tags.
                    var content = ProcessMentions(Message);

                    // An empty string as the reply id means the message is not a reply.
                    ChannelTextMessage newMessage = _channelManager.SendTextMessage(Thread.ChannelId, content.Item1, content.Item2, ReplyMessageModel == null ? string.Empty : ReplyMessageModel.Id);

                    MessageModel message = _messageController.BuildMessage(Thread, newMessage, dus.GetUserHandle(Thread.NetworkId, newMessage.SenderUserId), newMessage.SenderUserId == _securityContext.UserId, newMessage.SenderUserId == null);
                    // When replying, the new model is linked to the quoted original already on
                    // screen, and then the reply state and the quote bar are cleared.
                    if (ReplyMessageModel != null)
                    {
                        if (message is ReplyToMessageModel)
                        {
                            (message as ReplyToMessageModel).ReplyToId = ReplyMessageModel.Id;
                            (message as ReplyToMessageModel).ReplyToModel = Messages.FirstOrDefault(x => x.Id == ReplyMessageModel.Id);
                        }
                        ReplyMessageModel = null;
                        ClearQuoteMessage();
                    }

                    // the send may have been reported before the message was in the list: its state as stored now
                    message.State = _channelManager.GetChannelMessage(newMessage.Id).State;
                    // On UWP the list is ordered oldest first, so the model is inserted by date.
                    // On other platforms the newest message sits at index 0, matching DoCompare's
                    // descending order.
                    if (Device.RuntimePlatform == "UWP")
                    {
                        MessagesAddSorted(message);
                    }
                    else
                    {
                        MessagesAdd(0, message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }

            // Runs after any exception too, so a failed send still clears the input.
            Message = string.Empty;
            HandleMoveToLastMessage();
        }

        /// <summary>
        /// Converts the picked contact to the outgoing contact format, sends it and inserts the
        /// model the same way SendTextMessage does. A null contact does nothing.
        /// </summary>
        public void SendContactSharingMessage(ContactSharingDetail contact)
        {
            try
            {
                if (contact != null)
                {
                    var messageContent = _channelManager.InternalContacttoExternalContact(contact);
                    ChannelContactSharingMessage newMessage = _channelManager.SendContactSharingMessage(Thread.ChannelId, messageContent);

                    MessageModel message = _messageController.BuildMessage(Thread, newMessage, dus.GetUserHandle(Thread.NetworkId, newMessage.SenderUserId), newMessage.SenderUserId == _securityContext.UserId, newMessage.SenderUserId == null);

                    if (Device.RuntimePlatform == "UWP")
                    {
                        MessagesAddSorted(message);
                    }
                    else
                    {
                        MessagesAdd(0, message);
                    }

                    // The list scrolls only after a successful send.
                    HandleMoveToLastMessage();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs on a worker thread. It reads the latest _messageHistoryCount (200) stored messages,
        /// subscribes this view model to the channel events, records the total message count and
        /// hands the result to PopulateMessages.
        /// </summary>
        public Task LoadMessages()
        {
            try
            {
                return Task.Run(() =>
                {
                    List<ChannelMessage> messages = _channelMessageDataView.GetHistoryByLocalId(Thread.ChannelId, _messageHistoryCount, _hideSystemMessages);
                    // All these subscriptions are made inside the task, so live events are handled
                    // only once this runs.
                    _eventBus.Subscribe<ChannelTextMessageReceived>(Handler);
                    _eventBus.Subscribe<ChannelMediaMessageReceived>(Handler);
                    _eventBus.Subscribe<ChannelMessageSent>(Handler);
                    _eventBus.Subscribe<ChannelMessageSendFailed>(Handler);
                    _eventBus.Subscribe<ChannelMessageDelivered>(Handler);
                    _eventBus.Subscribe<ChannelDeleteMessageReceived>(Handler);
                    _eventBus.Subscribe<ChannelMessageRead>(Handler);
                    _eventBus.Subscribe<ChannelMessagesRead>(Handler);
                    _eventBus.Subscribe<ChannelVisibilityChanged>(Handler);
                    _eventBus.Subscribe<GroupChannelMessageRead>(Handler);
                    _eventBus.Subscribe<GroupChannelMessageDelivered>(Handler);
                    _eventBus.Subscribe<ChannelHistoryMessagesReceived>(Handler);
                    _eventBus.Subscribe<ChannelPinnedMediaMessageReceived>(Handler);
                    _eventBus.Subscribe<ChannelPinnedMediaRemovedMessageReceived>(Handler);
                    _eventBus.Subscribe<RestoreMessageHistory>(Handler);
                    _eventBus.Subscribe<ChannelInteractiveMessageReceived>(Handler);
                    _eventBus.Subscribe<ChannelContactSharingMessageReceived>(Handler);
                    // _totalMessages, compared with _loadedMessages, tells HasEarlierMessages
                    // whether older stored messages remain.
                    _totalMessages = _channelMessageDataView.GetNumberOfMessagesInChannel(Thread.ChannelId, _hideSystemMessages);


                    // When opened for a mention, the history window grows by 50 per pass, starting
                    // at 250, until the mentioned message is found or the last fetch already held
                    // every message. Example: with 230 messages in total, the first pass fetches
                    // 250, gets 230 and misses; the next pass sees 230 <= 230 and stops.
                    if (!string.IsNullOrEmpty(_displayMentionsMessageId))
                    {
                        ChannelMessage foundMention = null;
                        int extraMessageCount = _messageHistoryCount + 50;
                        while (foundMention == null)
                        {
                            if (_totalMessages <= messages.Count)
                            {
                                break;
                            }
                            messages = _channelMessageDataView.GetHistoryByLocalId(Thread.ChannelId, extraMessageCount, _hideSystemMessages);
                            foundMention = messages.FirstOrDefault(x => x.Id == _displayMentionsMessageId);
                            extraMessageCount += 50;

                        }

                    }

                    // Passing false makes PopulateMessages replace the collection and run the
                    // first-load steps.
                    PopulateMessages(messages, false);

                });
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            // Exceptions thrown inside the task surface through the returned task, not through
            // this catch.
            return null;
        }
    }
}
