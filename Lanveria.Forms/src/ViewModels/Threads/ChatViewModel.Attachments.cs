/*
 * Holds ChatViewModel's attachment handlers: sending pictures, media lists and shared contacts,
 * opening the checklist picker, and the thread's back action. The senders pass each message the
 * channel manager returns through BuildReceivedMessage or the message controller, then into
 * AddHandlerMessage for display. They are async void, so each catches its own exceptions and logs
 * them rather than letting them escape to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using PubNubMessaging.Core;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Checklists;
using Lanveria.Mobile.Mothership.Domain.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;
using UserModel = Lanveria.Forms.Models.UserModel;
using Lanveria.Forms.Views.Threads;

namespace Lanveria.Forms.ViewModels.Threads
{
    public partial class ChatViewModel : BaseViewModel
    {
        private async void SendPictures(List<FileSelectorResult> filelist, string caption)
        {
            try
            {
                // Only the first file is used. A blank file name is taken from the caption, cut to
                // 30 characters; for example, a 45-character caption yields its first 30.
                if (string.IsNullOrWhiteSpace(filelist[0].Filename) && !string.IsNullOrWhiteSpace(caption))
                    filelist[0].Filename = caption.Length > 30 ? caption.Substring(0, 30) : caption;


                // The callback receives the sent message and adds it to the chat through the same
                // path as received ones.
                await _channelManager.SendMediaMessage(Thread.ChannelId, filelist[0].Data, null, filelist[0].Filename, caption, filelist[0].MimeType,
                    msg => { AddHandlerMessage(BuildReceivedMessage(msg)); });

                // UserIsInModal is cleared on both success and failure.
                UserIsInModal = false;
            }
            catch (Exception ex)
            {
                UserIsInModal = false;
                LogManager.Error(ex.Message, ex);
                await ShowMessage("Failed", "Could not send the picture, please check connectivity and try again later");
            }
        }

        private async void SendMediaDataListItems(List<SendMediaDataDisplayModel> sendMediaDataList)
        {
            try
            {
                IsBusy = true;
                IsBusyTitle = "Sending selected Media";

                // Items are sent one at a time in list order. An exception stops the remaining
                // items, and it is only logged with no alert.
                foreach (var sendMediaDataListItem in sendMediaDataList)
                {
                    string genericcaption = sendMediaDataListItem.SendMediaDataModel.Filename;

                    // The caption-derived name is used only when the item has no file name.
                    // Otherwise the file name is passed as is.
                    if (string.IsNullOrWhiteSpace(sendMediaDataListItem.SendMediaDataModel.Filename) && !string.IsNullOrWhiteSpace(sendMediaDataListItem.Caption))
                        genericcaption = sendMediaDataListItem.Caption.Length > 30 ? sendMediaDataListItem.Caption.Substring(0, 30) : sendMediaDataListItem.Caption;

                    await _channelManager.SendMediaMessage(Thread.ChannelId, sendMediaDataListItem.SendMediaDataModel.MediaData, null, genericcaption, sendMediaDataListItem.Caption, sendMediaDataListItem.SendMediaDataModel.MimeType,
                        msg => { AddHandlerMessage(BuildReceivedMessage(msg)); });
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            finally
            {
                IsBusyTitle = string.Empty;
                IsBusy = false;
            }
        }

        private async void HandleContactSelect(Mobile.Mothership.Domain.ContactSharing.ContactSharingDetail contact)
        {
            try
            {

                if (contact != null)
                {

                    // The contact is converted and sent without awaiting. The returned response
                    // supplies the id, sender and times for the local message.
                    var content = _channelManager.InternalContacttoExternalContact(contact);

                    var response = _channelManager.SendContactSharingMessage(Thread.ChannelId, content);

                    // The sender handle comes from dus. The message counts as the user's own when
                    // the sender id equals the current user id.
                    var message = _messageController.BuildMessage(Thread, new ChannelContactSharingMessage(response.Id, Thread.ChannelId, Thread.ServerChannelId, response.SenderUserId, response.Content, response.TimeSent, response.TimeReceived, response.State.ToString()), dus.GetUserHandle(Thread.NetworkId, response.SenderUserId), response.SenderUserId == _securityContext.UserId, response.SenderUserId == null);
                    AddHandlerMessage(message);


                }

            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public async void UploadChecklistAction()
        {
            try
            {
                IsBusy = true;
                IsBusyTitle = "Requesting checklists for Patient";

                var metrics = Metrics.StartLocalRecording("Requesting checklists for Patient");

                (List<ChecklistDataItem> checklistsMobile, List<ChecklistDataItem> checklistsStaff) requestResult = await _checklistManager.GetChecklistList(Thread.NetworkId, Thread.ServerChannelId);

                // Both lists null means the request itself failed, and a connectivity message is
                // shown.
                if (requestResult.checklistsMobile == null && requestResult.checklistsStaff == null)
                {
                    await ShowMessage("Failed", "Could not retrieve a list of checklists, please check connectivity and try again later");
                    return;
                }

                // The mobile list is required. The staff list may be null and is passed on as
                // null.
                if (requestResult.checklistsMobile == null || requestResult.checklistsMobile.Count == 0)
                {
                    await ShowMessage("Failed", "There are no checklists configured for this Carespace, please contact your administrator and try again later");
                    return;
                }

                var checklistModels = requestResult.checklistsMobile.ConvertAll(x => new ChecklistSelectorModel(x)).ToList();
                var staffChecklists = requestResult.checklistsStaff?.ConvertAll(x => new ChecklistSelectorModel(x))?.ToList();

                // Recording stops only on this path. The early returns above leave it running.
                metrics.Stop(null);

                // HandleChecklistSelect receives the user's choice after this modal is shown.
                await NavigationService.NavigateModallyToAsync(new ChecklistsSelectorExpanderView(checklistModels, staffChecklists, HandleChecklistSelect, true), true);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            finally
            {
                IsBusyTitle = string.Empty;
                IsBusy = false;
            }
        }

        public async void BackActionExecute()
        {
            try
            {
                // The keyboard is hidden on Android before any alert or navigation.
                if (Device.RuntimePlatform == Device.Android)
                    DependencyService.Get<IKeyboardService>().HideKeyboard();

                // For group threads, back means leaving the group: the user must be allowed to
                // leave and must confirm. Private messages are hidden instead, and any other
                // channel type simply goes back.
                if (Thread.ChannelType == typeof(PatientGroupChannel))
                {
                    // The cast relies on the instance being the subclass that matches the channel
                    // type.
                    var selectionObject = (PatientGroupChannelChatViewModel)this;

                    if (selectionObject.CanLeaveGroup(out string errorOut))
                    {
                        if (await ShowConfirmationAlertAsync("Leave thread", $"Are you sure you want to leave the thread for the patient { Thread.ThreadName }? To return to the thread, you will need to be invited by the admin of the thread.", "Yes, I'm Sure", "Cancel", false))
                            selectionObject.LeaveGroup();
                    }
                    else
                        await ShowMessage("Leave Group?", errorOut);


                }
                else if (Thread.ChannelType == typeof(PrivateGroupChannel))
                {
                    var selectionObject = (PrivateGroupChannelChatViewModel)this;

                    if (selectionObject.CanLeaveGroup(out string errorout))
                    {
                        if (await ShowConfirmationAlertAsync("Leave thread", $"Are you sure you want to leave the thread { Thread.ThreadName }? To return to the thread, you will need to be invited by the admin of the thread.", "Yes, I'm Sure", "Cancel", false))
                            selectionObject.LeaveGroup();
                    }
                    else
                        await ShowMessage("Leave Group?", errorout);
                }
                else if (Thread.ChannelType == typeof(PrivateMessageChannel))
                {
                    ((PrivateMessageChannelChatViewModel)this).Hide();
                }
                else
                    await GoBack();
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }

        }
    }
}
