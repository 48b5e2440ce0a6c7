/*
 * Supplies the chat screen's menu and message-action commands and the setup that connects the
 * screen to messaging events. Each command takes the tapped item as an object, mostly works on the
 * current Thread, and either calls a channel, checklist or repository manager or opens a modal
 * view. Busy flags are set before awaited work and cleared in finally blocks, so an early return
 * or exception still clears them. SetupPageEvents registers MessagingCenter listeners for
 * forwarded messages and checklist choices. LoadThreadData reads the stored history, subscribes
 * the Handler overloads to the event bus, widens the history when a mention must be shown, and
 * hands the list to PopulateMessages.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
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
using Lanveria.Mobile.Mothership.Domain.Checklists;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Forms;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.ViewManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Threads
{
    public partial class ChatViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Because this is an expression-bodied property, every read builds a new Command; this
        /// holds for all the commands in this file. The parameter is cast to MessageModel without a
        /// check, so a binding that passes any other type throws InvalidCastException.
        /// </summary>
        public ICommand PinToCaseEventsCommand =>
            new Command<object>(async obj =>
            {
                // Only media messages go on; for any other message the command does nothing.
                if (((MessageModel)obj).Message is ChannelMediaMessage)
                {
                    var pinnedMediaRepository = Ioc.Get<PinnedMediaRepository>();
                    var msg = (MessageModel)obj;
                    var channelMediaMessageHelper = default(ChannelMediaMessageHelper);

                    // The helper, which carries the shared media id and MIME type, is read from a
                    // MediaMessageModel only; for any other MessageModel subclass it stays at its
                    // default.
                    if (msg is MediaMessageModel)
                    {
                        var message = (MediaMessageModel)msg;
                        channelMediaMessageHelper = message.ChannelMediaMessageHelper;
                    }

                    var sourceMedia = new byte[2];

                    // The callback stores its own copy of the returned bytes in sourceMedia. The
                    // ImageInfoView created below gets whatever array sourceMedia refers to at the
                    // moment the view is constructed.
                    _mediaService.RetrieveUnencryptedMediaContent(channelMediaMessageHelper.SharedMediaId,
                        delegate(byte[] data)
                        {
                            sourceMedia = data.ToArray();
                        });

                    // UserIsInModal stays true until the caption callback reaches its finally
                    // block, which makes that callback the only place in this command that clears
                    // the flag.
                    UserIsInModal = true;
                    await NavigationService.NavigateModallyOffCurrentAsync(new ImageInfoView(ImageInfoTypes.Pin,
                        sourceMedia, channelMediaMessageHelper.MimeType, msg.MessageText,
                        async delegate(string caption)
                        {
                            try
                            {
                                // A new PinnedMedia gets a fresh short id and links the caption to
                                // the channel and the existing shared media id, so the media
                                // itself is referenced by id and not uploaded again.
                                var pinnedMedia = new PinnedMedia((string)ShortGuid.NewGuid(), Thread.ChannelId, caption,
                                    channelMediaMessageHelper.SharedMediaId);
                                // The record is saved to the local repository before the network
                                // send, so it is stored whatever the send returns.
                                pinnedMediaRepository.Save(pinnedMedia);
                                var response = await _channelManager.SendPinnedMediaMessage(pinnedMedia,
                                    channelMediaMessageHelper.SharedMedia(),
                                    Thread.ChannelId, caption
                                );
                                // A null response is treated as a failed send and shows the same
                                // message as a thrown exception.
                                if (response == null)
                                {
                                    await ShowMessage("Failed", "Could not pin media, please check connectivity and try again later");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogManager.Error(ex.Message, ex, null,
                                    nameof(PinToCaseEventsCommand));
                                await ShowMessage("Failed", "Could not pin media, please check connectivity and try again later");
                            }
                            finally
                            {
                                UserIsInModal = false;
                            }
                        }, true));



                }
            });

        /// <summary>
        /// Only a PatientGroupChannelChatViewModel appends the message text to the case details.
        /// Every other chat view model skips that step, but all of them still call GoBack.
        /// </summary>
        public ICommand AppendToCaseEventsCommand =>
            new Command<object>(async obj =>
            {
                var message = (MessageModel)obj;

                if (this is PatientGroupChannelChatViewModel)
                {
                    var patientGroupChannelManager = Ioc.Get<PatientGroupChannelManager>();
                    patientGroupChannelManager.AppendToCaseDetails(Thread.ChannelId, message.MessageText);
                }

                await GoBack();
            });

        /// <summary>
        /// GoBack is awaited before LoadChannelMessageHistory, so the history reload begins only
        /// after the navigation step has finished.
        /// </summary>
        public ICommand RobotMenuLoadMessagesCommand => new Command<object>(async obj =>
        {
            await GoBack();

            await LoadChannelMessageHistory();
        });

        public ICommand UnmuteCommand => new Command<object>(async obj =>
        {
            await GoBack();

            try
            {
                IsBusy = true;

                // The manager returns a bool, and IsMuted changes only when it reports success. A
                // false result keeps the old state and tells the user. An exception is not caught
                // here, but the finally block still clears IsBusy.
                var result = await _channelManager.UnmuteChannel(Thread.ChannelId);
                if (result)
                {
                    IsMuted = false;
                }
                else
                {
                    await BaseViewModel.ShowMessage("Cannot Unmute", "Could not unmute group, please check connection and retry");
                }
            }
            finally
            {
                IsBusy = false;
            }
        });

        public ICommand MuteCommand => new Command<object>(async obj =>
        {
            await GoBack();

            try
            {
                IsBusy = true;

                // This mirrors UnmuteCommand: IsMuted becomes true only on success, and IsBusy is
                // cleared in finally on every path.
                var result = await _channelManager.MuteChannel(Thread.ChannelId);
                if (result)
                {
                    IsMuted = true;
                }
                else
                {
                    await BaseViewModel.ShowMessage("Cannot Mute", "Could not mute group, please check connection and retry");
                }
            }
            finally
            {
                IsBusy = false;
            }
        });

        public ICommand LeaveThreadCommand =>
            new Command<object>(async obj =>
            {
                var message = string.Empty;

                // The keyboard is hidden only on Android, through the platform IKeyboardService,
                // before any alert is shown.
                if (Device.RuntimePlatform == "Android")
                {
                    DependencyService.Get<IKeyboardService>().HideKeyboard();
                }

                if (Thread.ChannelType == typeof(PatientGroupChannel))
                {
                    // The cast expects every patient group channel to be shown by a
                    // PatientGroupChannelChatViewModel; any other view model type with that
                    // channel type throws InvalidCastException.
                    ChatViewModel chatViewModel = (PatientGroupChannelChatViewModel)this;

                    // CanLeaveGroup returns whether leaving is allowed and, through out, the text
                    // to show when it is not.
                    var leaveCaseChannel = ((PatientGroupChannelChatViewModel)chatViewModel).CanLeaveGroup(out message);

                    if (leaveCaseChannel)
                    {
                        var result = await ShowConfirmationAlertAsync("Leave thread", $"Are you sure you want to leave the thread for the patient { Thread.ThreadName }? To return to the thread, you will need to be invited by the admin of the thread.", "Yes, I'm Sure", "Cancel", false);
                        if (result)
                        {
                            ((PatientGroupChannelChatViewModel)chatViewModel).LeaveGroup();
                        }
                    }
                    else
                    {
                        await ShowMessage("Leave Group?", message);
                    }
                }
                else
                {
                    // Threads that are not patient groups go through BackActionExecute and show no
                    // confirmation.
                    BackActionExecute();
                }
            });

        public ICommand CloseThreadCommand =>
            new Command<object>(async obj =>
            {
                var message = string.Empty;

                if (Device.RuntimePlatform == "Android")
                {
                    DependencyService.Get<IKeyboardService>().HideKeyboard();
                }

                if (Thread.ChannelType == typeof(PatientGroupChannel))
                {
                    ChatViewModel chatViewModel = (PatientGroupChannelChatViewModel)this;

                    // CanCloseCase follows the same pattern as CanLeaveGroup: a yes or no answer
                    // plus an explanation through out, which is shown when closing is refused.
                    var closeChannel = ((PatientGroupChannelChatViewModel)chatViewModel).CanCloseCase(out message);

                    if (closeChannel)
                    {
                        var result = await ShowConfirmationAlertAsync("Archive thread?", $"The case for {Thread.ThreadName} will be archived for all members.", "Yes, I'm Sure", "Cancel", false);
                        if (result)
                        {
                            ((PatientGroupChannelChatViewModel)chatViewModel).CloseCase();
                        }

                    }
                    else
                    {
                        await ShowMessage("Leave Group?", message);
                    }
                }
                else
                {
                    // Threads that are not patient groups just navigate back here, not through
                    // BackActionExecute as LeaveThreadCommand does.
                    await GoBack();
                }
            });

        public ICommand ThreadGalleryCommand => new Command<object>(async obj =>
        {
            // ThreadGalleryCommand and PinnedMediaCommand both open GalleryView for this channel
            // and differ only in the boolean argument, true here and false there.
            await NavigationService.NavigateModallyOffCurrentAsync(new GalleryView(Thread.ChannelId, true));
        });

        public ICommand EditMembersCommand => new Command<object>(async obj =>
        {
            // Fail if the ChannelId field is null
            if (string.IsNullOrEmpty(Thread.ServerChannelId))
            {
                await BaseViewModel.ShowAlertAsync("Unable to Edit Members", "The Lanveria system has not completed the setup of this thread so you are unable to edit Members at this time", "Ok");
                return;
            }

            // The members view is chosen by the runtime channel type. Patient groups and private
            // groups each get their own view, and any other type just goes back.
            if (Thread.ChannelType == typeof(PatientGroupChannel))
            {
                await NavigationService.NavigateModallyOffCurrentAsync(new Views.PatientCase.PatientCaseMembersView(Thread));
            }
            else if (Thread.ChannelType == typeof(PrivateGroupChannel))
            {
                await NavigationService.NavigateModallyOffCurrentAsync(new Views.PrivateGroups.PrivateGroupMembersView(Thread));
            }
            else
            {
                await GoBack();
            }
        });

        public ICommand PinnedMediaCommand => new Command<object>(async obj =>
        {
            await NavigationService.NavigateModallyOffCurrentAsync(new GalleryView(Thread.ChannelId, false));
        });

        #endregion

        #region Page Setup

        private void SetupPageEvents()
        {
            // The subscriber is this view model, so MessagingCenter routes the message to each
            // chat instance that has called this method. The tuple holds the message to forward
            // and the threads the user chose.
            MessagingCenter.Subscribe<ForwardMessageViewModel,
                Tuple<MessageModel, List<ForwardMessageModel>>>(this, "selectedforwardmessagethreads",
                (sender, args) => {

                    var forwardMessage = args.Item1;

                    // An empty selection sends nothing. For each chosen thread,
                    // ForwardMessageToChannel is called with the original message id, so one
                    // forward request goes out per destination channel.
                    if (args.Item2.Count > 0)
                    {
                        foreach (var threadItem in args.Item2)
                        {
                            _channelManager.ForwardMessageToChannel(threadItem.ChannelId, forwardMessage.Id);
                        }
                    }
                });

            MessagingCenter.Subscribe<ChecklistsSelectorExpanderViewModel, ChecklistSelectorModel>(
                this, "selectedchecklist", (sender, args) =>
            {

                // Only the chat whose page is visible acts on a selection; hidden chats that also
                // receive the broadcast return at once.
                if (!_isPageVisibile)
                    return;

                HandleChecklistSelect(args);
            });
        }

        // the selector's own callback: the chat that opened it handles the choice, while the message above reaches every chat
        private async void HandleChecklistSelect(ChecklistSelectorModel args)
        {
                // A null selection does nothing, and the busy indicator is never shown.
                if (args != null)
                {
                    try
                    {
                        IsBusy = true;
                        IsBusyTitle = "Issuing requested checklist";

                        // This local item is passed to the display view. The managers below each
                        // get a separate ChecklistDataItem built from the same arguments.
                        var checklist = new ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS);

                        // Status decides the path. "new" issues a checklist into the channel
                        // first, while "open" and "completed" reopen one already issued. Any other
                        // value matches no case, so only the busy flags are set and then cleared.
                        switch (args.Status)
                        {
                            case "new":

                                var issuedChecklist =

                                    await _checklistManager.IssueChecklist(Thread.NetworkId, Thread.ServerChannelId,
                                    new ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));

                                // Item1 reports success. On failure the return still runs the
                                // finally block, which clears IsBusy and IsBusyTitle.
                                if (!issuedChecklist.Item1)
                                {
                                    await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                    return;
                                }

                                // The server assigns the issued id, which is copied onto the local
                                // item so that the display view refers to the newly issued
                                // checklist.
                                checklist.IssuedChecklistId = issuedChecklist.Item2.Content.IssuedChecklistId;

                                // The view is given the ChecklistJWT from the response together
                                // with the thread and the checklist item.
                                await NavigationService.NavigateModallyToAsync(
                                    new ChecklistDisplayView(Thread, checklist, issuedChecklist.Item2.Content.ChecklistJWT), true);

                                break;

                            case "open":

                                // Reopening uses the IssuedChecklistId that already came with the
                                // selection; no new id is assigned.
                                var openChecklist = await _checklistManager.OpenIssuedChecklist(Thread.NetworkId, Thread.ServerChannelId,
                                    new ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));


                                if (!openChecklist.Item1)
                                {
                                    await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                    return;
                                }

                                await NavigationService.NavigateModallyToAsync(
                                    new ChecklistDisplayView(Thread, checklist, openChecklist.Item2.Content.ChecklistJWT), true);

                                break;

                            case "completed":

                                // Completed checklists use the same OpenIssuedChecklist call and
                                // the same view as open ones.
                                var result = await _checklistManager.OpenIssuedChecklist(Thread.NetworkId, Thread.ServerChannelId,
                                    new ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));


                                if (!result.Item1)
                                {
                                    await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                    return;
                                }

                                await NavigationService.NavigateModallyToAsync(
                                    new ChecklistDisplayView(Thread, checklist, result.Item2.Content.ChecklistJWT), true);

                                break;

                        }
                    }
                    catch (Exception ex)
                    {
                        // Because the method is async void, an exception that escaped here would
                        // go to the synchronization context, which is why any failure is caught
                        // and logged.
                        LogManager.Error("Error in handling button press", ex);
                    }
                    finally
                    {
                        IsBusyTitle = String.Empty;
                        IsBusy = false;
                    }

                }

        }

        private void Handler(MediaMessageWasSentExternally evt)
        {
            // The repository lookup result is discarded, so this handler changes no view-model
            // state.
            _channelMediaMessageRepository.Get(evt.MessageId);
        }

        private void Handler(ChannelCommunicationServiceStateChanged e)
        {
            // The connecting banner mirrors the menu manager's IsCheckingMessages flag each time
            // the communication service reports a state change.
            this.ShowConnectingMessage = _channelMenuManager.IsCheckingMessages;
        }

        private static object _loadingHistoryLock = new object();
        private static int _submissionInProgress = 0;
        private void LoadThreadData()
        {
            // The first read asks for _messageHistoryCount messages, honoring _hideSystemMessages.
            // The mention search below may replace it with a larger read.
            var sentMessagesList = _channelMessageDataView.GetHistoryByLocalId(Thread.ChannelId, _messageHistoryCount, _hideSystemMessages);

            // One Handler overload exists for each event type, and the compiler picks it from the
            // generic argument. Seventeen event types are subscribed here.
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

            // The total uses the same system-message filter as the history query, so it can be
            // compared directly with the loaded count.
            _totalMessages = _channelMessageDataView.GetNumberOfMessagesInChannel(Thread.ChannelId, _hideSystemMessages);

            // If there is a Mentions MessageID we should pull more / different messages
            if (!string.IsNullOrEmpty(_displayMentionsMessageId))
            {
                ChannelMessage targetMessage = null;
                // Worked example: with _messageHistoryCount 30, the loop reads 80 messages, then
                // 130, then 180, stopping once the mentioned id is in the list or the list is as
                // long as the channel total.
                var expandedCount = _messageHistoryCount + 50;

                // targetMessage starts as null, so whenever the channel holds more messages than
                // the first read returned, at least one wider read happens even if the first list
                // already had the target. If the id is never found, the loop ends once every
                // message has been loaded.
                while (targetMessage == null && _totalMessages > sentMessagesList.Count)
                {
                    sentMessagesList = _channelMessageDataView.GetHistoryByLocalId(Thread.ChannelId, expandedCount, _hideSystemMessages);

                    targetMessage = sentMessagesList.FirstOrDefault(x => x.Id == _displayMentionsMessageId);

                    expandedCount = expandedCount + 50;
                }
            }

            // Build the UI Item and display
            PopulateMessages(sentMessagesList, false);
        }
        #endregion
    }
}
