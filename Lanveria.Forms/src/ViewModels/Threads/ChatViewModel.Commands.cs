/*
 * Exposes the chat screen's bindable commands and a few helpers they call. Most commands are built
 * anew each time their property is read, and they forward to methods elsewhere in the view model,
 * to the navigation service or to platform services. Tapping media opens a modal image viewer, and
 * Application.ModalPopping tracks its lifetime so that UserIsInModal is cleared only when that
 * viewer is popped. The form-request command fetches the channel's form list, shows a selector,
 * issues the chosen form and opens the returned link with the user id appended. Dispose detaches
 * the timer and event-bus handlers, and the MessagesAdd/AddSorted/Remove helpers move list changes
 * onto the main thread only on UWP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Shared.Media;
using Lanveria.Forms.Views.Threads;
using Lanveria.Forms.Views.UWP;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Forms;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.ViewManagement;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace Lanveria.Forms.ViewModels.Threads
{
    public partial class ChatViewModel : BaseViewModel
    {
        /// <summary>
        /// Asks the forms manager for the forms available to this thread's network and channel.
        /// RequestFormCommand treats a null result as a failed retrieval and an empty list as no
        /// forms configured, so both outcomes must stay distinguishable.
        /// </summary>
        public async Task<List<FormsListing>> GetFormsList()
        {
            return await _formsManager.RetrieveList(Thread.NetworkId, Thread.ChannelId);
        }

        /// <summary>
        /// Issues the chosen form into the channel. The local channel id is resolved through
        /// _channelDataView to get the server-side id that RequestForm needs. The success flag and
        /// response are returned unchanged as a tuple, and only the form id is sent; the name
        /// appears only in the log line.
        /// </summary>
        public async Task<(bool successful, RequestFormResponseMessage formResult)> IssueForm(
            FormsListing requestform)
        {
            var channel = _channelDataView.GetById(Thread.ChannelId);
            var response = await _formsManager.RequestForm(Thread.NetworkId, channel.ServerChannelId, requestform.FormId);
            LogManager.Debug("Requested Form " + requestform.FormId + " " + requestform.FormName + " for " + channel.ServerChannelId);
            return response ;
        }
        
        /// <summary>
        /// Opens the image viewer modally over the media messages passed in, starting at
        /// currentMessageId. The instance is kept in _imageDisplayView so the ModalPopping handler
        /// can recognise it. The handler is attached before navigation so that the pop of this
        /// viewer cannot be missed.
        /// </summary>
        private async Task ShowImageDisplayViewAsync(IEnumerable<MediaMessageModel> mediaMessages, string currentMessageId, string channelId)
        {
            _imageDisplayView = new ImageDisplayView(mediaMessages, currentMessageId, channelId);
            Application.Current.ModalPopping += Current_ModalPopping;
            UserIsInModal = true;
            await NavigationService.NavigateModallyToAsync(_imageDisplayView, true);
        }

        /// <summary>
        /// Ignores pops of any other modal. Only when the stored image viewer is popped does it
        /// clear UserIsInModal and detach itself, so each ShowImageDisplayViewAsync call leaves no
        /// handler attached once its viewer has closed.
        /// </summary>
        private void Current_ModalPopping(object sender, ModalPoppingEventArgs e)
        {
            if (e.Modal == _imageDisplayView)
            {
                UserIsInModal = false;
                Application.Current.ModalPopping -= Current_ModalPopping;
            }
        }

        /// <summary>
        /// The disposed flag makes repeated calls no-ops. The timer-poll handler is removed on both
        /// paths, even when disposing is false. Event-bus and MessagingCenter subscriptions are
        /// removed only when disposing is true. Each Unsubscribe pairs an event type with the
        /// Handler overload for that type, so a new event subscription needs a matching line here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed) return;

            TimerService.TimerPollEvent -= TimerService_TimerPollEvent;

            if (disposing)
            {
                _eventBus.Unsubscribe<ChannelTextMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelMediaMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelMessageSent>(Handler);
                _eventBus.Unsubscribe<ChannelMessageSendFailed>(Handler);
                _eventBus.Unsubscribe<ChannelMessageDelivered>(Handler);
                _eventBus.Unsubscribe<ChannelMessageRead>(Handler);
                _eventBus.Unsubscribe<ChannelMessagesRead>(Handler);
                _eventBus.Unsubscribe<ChannelVisibilityChanged>(Handler);
                _eventBus.Unsubscribe<ChannelHistoryMessagesReceived>(Handler);
                _eventBus.Unsubscribe<ChannelPinnedMediaMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelPinnedMediaRemovedMessageReceived>(Handler);
                _eventBus.Unsubscribe<MediaMessageWasSentExternally>(Handler);
                _eventBus.Unsubscribe<ChannelCommunicationServiceStateChanged>(Handler);
                _eventBus.Unsubscribe<RestoreMessageHistory>(Handler);
                _eventBus.Unsubscribe<ChannelInteractiveMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelContactSharingMessageReceived>(Handler);
                // MessagingCenter removes a subscription only when the sender type, argument type
                // and message name all match the original Subscribe call.
                MessagingCenter.Unsubscribe<ForwardMessageViewModel, Tuple<MessageModel, List<ForwardMessageModel>>>(this, "selectedforwardmessagethreads");
            }

            // Base cleanup runs only after this class's own handlers are detached, and disposed is
            // set last.
            base.Dispose(disposing);

            disposed = true;
        }

        /// <summary>
        /// Returns a completed task so it fits AsyncCommand's delegate. GoBack is started but not
        /// awaited, and on iOS the keyboard is dismissed explicitly as well.
        /// </summary>
        private Task NavBack()
        {
            GoBack();

            if (Device.RuntimePlatform == Device.iOS)
                HideiOSKeyboard();

            return Task.CompletedTask;
        }


        /// <summary>
        /// Runs when a message row is tapped: on iOS the keyboard is hidden first, then
        /// ListViewTapped reacts. The tapped MessageModel from TapPressCommand is not passed on.
        /// </summary>
        private Task TapPress()
        {
            if (Device.RuntimePlatform == Device.iOS)
                HideiOSKeyboard();

            ListViewTapped();
            return Task.CompletedTask;
        }
        /// <summary>
        /// A new command instance is created on every read of this property, as with the other
        /// command properties below.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                return new AsyncCommand((_) => NavBack());
            }
        }
        public ICommand PatientCaseCommand
        {
            get
            {
                return new AsyncCommand((_) => GoToPatientCase());
            }
        }
        public ICommand LoadEarlierMessagesCommand
        {
            get
            {
                // LoadEarlierMessagesAsync is started without being awaited, so the command
                // returns at once and exceptions from the load are not observed here.
                return new Command(_ => { LoadEarlierMessagesAsync(); });
            }
        }

        public ICommand LongPressCommand
        {
            get
            {
                // A long press opens the per-message action menu for the pressed model.
                return new Command<MessageModel>((MessageModel args) =>
                {
                    ShowMessageItemMenu(args);
                });
            }
        }

        public ICommand TapPressCommand
        {
            get
            {
                return new Command<MessageModel>((MessageModel args) => { TapPress(); });
            }
        }

        public ICommand MediaPressCommand
        {
            get
            {
                // Ignores a null model or one with an empty Id. The viewer receives every
                // MediaMessageModel currently in Messages, in list order, and starts at the tapped
                // message's Id.
                return new Command<MediaMessageModel>(async args =>
                {
                    if (args.IsNull() || string.IsNullOrEmpty(args.Id)) return;
                    var mediaMessages = Messages.OfType<MediaMessageModel>().ToList();
                    await ShowImageDisplayViewAsync(mediaMessages, args.Id, Thread.ChannelId);
                });
            }
        }

        public ICommand ReplyToPressCommand
        {
            get
            {
                // Jumps to the quoted message only when it is loaded. Contains and IndexOf locate
                // the quoted model in Messages, and the list index is passed to the
                // MovetoIndexMessage delegate, which must be set before this command runs. A
                // quoted message that is not in the list does nothing.
                return new Command<ReplyToMessageModel>( async args =>
                {
                    if (args.IsNull() || string.IsNullOrEmpty(args.Id)) return;

                    if (Messages.Contains(args.ReplyToModel))
                    {
                        var index = Messages.IndexOf(args.ReplyToModel);
                        if (index != -1)
                        {
                            MovetoIndexMessage.Invoke(index);
                        }
                    }
                });
            }
        }

        public ICommand PDFPressCommand
        {
            get
            {
                // PDF taps reuse the image viewer with the same media list, keyed on the PDF
                // message's Id.
                return new Command<PDFMessageModel>(async (PDFMessageModel args) =>
                {
                    if (args.IsNull() || string.IsNullOrEmpty(args.Id)) return;
                    var mediaMessages = Messages.OfType<MediaMessageModel>().ToList();
                    await ShowImageDisplayViewAsync(mediaMessages, args.Id, Thread.ChannelId);
                });
            }
        }

        public ICommand ContactSavePressCommand
        {
            get
            {
                // The wrapped message is cast to ChannelContactSharingMessage, so the argument
                // must carry a contact-sharing message. On UWP the contact opens in a modal
                // UWPContactView; every other platform saves it directly through the registered
                // IContactsService.
                return new Command<ContactMessageModel>(async args =>
                {
                    var content = (ChannelContactSharingMessage)args.Message;
                    if (Device.RuntimePlatform == Device.UWP)
                    {
                        await NavigationService.NavigateModallyToAsync(new UWPContactView(content.Content), true);
                    }
                    else
                    {
                        DependencyService.Get<IContactsService>().SaveContact(content.Content);
                    }
                });
            }
        }

        /// <summary>
        /// The string parameter is unused, because SendTextMessage is called with no arguments.
        /// </summary>
        public ICommand SendCommand =>
            new Command<string>(nothing =>
            {
                SendTextMessage();
            });

        /// <summary>
        /// The LoadMessagesModel argument is ignored; the whole channel history load runs each
        /// time.
        /// </summary>
        public ICommand LoadMessagesCommand =>
            new Command<LoadMessagesModel>(async args =>
            {
                await LoadChannelMessageHistory();
            });

        public ICommand OpenFormCommand =>
            new Command<InteractiveMessageModel>(async args =>
            {
                await OpenForm(args);
            });

        /// <summary>
        /// Camera capture is disabled on UWP: the command returns before TakePhoto runs.
        /// </summary>
        public ICommand CameraCommand =>
            new Command<string>(async nothing =>
            {
                if (Device.RuntimePlatform == Device.UWP) return;
                await TakePhoto();
            });

        public ICommand ImageCommand =>
            new Command<string>(async nothing =>
            {
                await GetImages();
            });

        public ICommand DocumentsCommand =>
            new Command<string>(async nothing =>
            {
                await GetDocuments();
            });

        public ICommand ContactsCommand =>
            new Command<string>(async nothing =>
            {
                await GetContacts();
            });

        /// <summary>
        /// Unlike ContactsCommand, which calls GetContacts, this command opens the phone-contact
        /// search screen modally.
        /// </summary>
        public ICommand ContactCommand =>
            new Command<string>(async nothing =>
            {
                await NavigationService.NavigateModallyToAsync(new SearchPhoneContactsView(), true);
            });

        public ICommand MenuCommand =>
            new Command<MessageModel>((MessageModel args) =>
            {
                ShowEclipseMenu(args);
            });

        /// <summary>
        /// Runs the form-request flow under a busy overlay. It fetches the list and reports null
        /// (retrieval failed) or empty (none configured); otherwise it opens FormsSelectorView with
        /// each FormsListing wrapped in a FormsSelectorModel and with a selection callback. This
        /// outer finally clears the busy state once the selector has been pushed, not when the user
        /// picks a form. The callback sets and clears its own busy state.
        /// </summary>
        public ICommand RequestFormCommand =>
            new Command<object>(async _ =>
            {
                try
                {
                    IsBusy = true;
                    IsBusyTitle = "Requesting forms for Carespace";

                    LogManager.Debug("Requesting forms list for Thread " + Thread.ServerChannelId);
                    var formsListResult = await GetFormsList();

                    if (formsListResult == null)
                    {
                        await ShowMessage("Failed", "Could not retrieve a list of forms, please check connectivity and try again later");
                    }else if (formsListResult.Count == 0)
                    {
                        await ShowMessage("Failed", "There are no Forms configured for this Carespace, please contact your administrator and try again later");
                    }
                    else
                    {
                        await NavigationService.NavigateModallyToAsync(new FormsSelectorView(formsListResult.ConvertAll(x => new FormsSelectorModel(x)).ToList(), async (FormsSelectorModel args) =>
                        {
                            // A null selection is ignored and leaves the busy state untouched.
                            if (args != null)
                            {
                                try
                                {
                                    IsBusy = true;
                                    IsBusyTitle = "Issuing requested form";

                                    // Rebuilds a FormsListing from the selector model's name, id
                                    // and description, because IssueForm takes a FormsListing.
                                    var formsListingResult = new FormsListing(args.Name, args.FormId, args.Description);
                                    var issueFormResult = await IssueForm(formsListingResult);

                                    if (!issueFormResult.successful)
                                    {
                                        await ShowMessage("Failed", "Could not issue form into channel, please check connectivity and try again later");
                                    }
                                    else
                                    {
                                        // Null-conditional access yields null when the response or
                                        // its data is missing, and then nothing opens. Only the
                                        // first issued form and the first button of its attachment
                                        // are used, so an empty IssuedForms or Buttons list throws
                                        // and is logged by the catch blocks.
                                        var responseContent = issueFormResult.formResult?.data?.IssuedForms;
                                        if (responseContent != null)
                                        {
                                            var responseForm = responseContent[0];

                                            if (responseForm.Attachment != null)
                                            {
                                                try
                                                {
                                                    var button = responseForm.Attachment.Buttons[0];


                                                    LogManager.Debug("User opening form " + button.Url);

                                                    var methodType = "get";
                                                    var url = button.Url;

                                                    if (string.IsNullOrEmpty(button.UrlType))
                                                    {
                                                        methodType = "get";
                                                    }

                                                    // The button URL is parsed only to check whether it
                                                    // already has a query string. An unparsable URL
                                                    // throws and is logged below. The user id is
                                                    // appended with "?uid=" when there is no query and
                                                    // with "&uid=" when there is one; for example, a URL
                                                    // ending "?a=1" becomes "?a=1&uid=" followed by the
                                                    // id.
                                                    var uri = new Uri(button.Url);

                                                    if (string.IsNullOrEmpty(uri.Query))
                                                    {
                                                        url += "?uid=" + _securityContext.UserId;
                                                    }
                                                    else
                                                    {
                                                        url += "&uid=" + _securityContext.UserId;
                                                    }

                                                    // The payload is appended verbatim after the uid
                                                    // parameter, with no separator added.
                                                    if (!string.IsNullOrEmpty(button.Payload))
                                                    {
                                                        url += button.Payload;
                                                    }

                                                    // For get, UWP shows the form inside the app in a
                                                    // FormsDisplayView bound to this thread, while other
                                                    // platforms open the URL in the system browser. An
                                                    // unrecognised type is logged with the button's
                                                    // UrlType.
                                                    switch (methodType.ToLower())
                                                    {
                                                        case "get":

                                                            if (Device.RuntimePlatform == Device.UWP)
                                                            {
                                                                await NavigationService.NavigateModallyToAsync(new FormsDisplayView(Thread, url), true);
                                                            }
                                                            else
                                                            {
                                                                await Browser.OpenAsync(url);
                                                            }
                                                            break;

                                                        case "post":
                                                            break;

                                                        case "put":
                                                            break;

                                                        default:
                                                            LogManager.Error("Error with invalid url_type : " + button.UrlType);
                                                            break;
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    LogManager.Error("Error in handling button press", e);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    LogManager.Error("Error in handling button press", e);
                                }
                                finally
                                {
                                    IsBusyTitle = string.Empty;
                                    IsBusy = false;
                                }
                            }
                        }, true), true);
                    }
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                }
                finally
                {
                    IsBusyTitle = string.Empty;
                    IsBusy = false;
                }
            });

        /// <summary>
        /// The three list helpers below change Messages through BeginInvokeOnMainThread only on
        /// UWP; on other platforms the change happens directly on the calling thread. On UWP the
        /// change is therefore queued, and code that runs right after the call cannot assume the
        /// list has changed yet.
        /// </summary>
        private void MessagesAdd(int index, MessageModel message)
        {
            if (Device.RuntimePlatform == Device.UWP)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Messages.Insert(index, message);
                });
            }
            else
            {
                Messages.Insert(index,message);
            }
        }
        /// <summary>
        /// DoCompare is passed to AddSorted as the ordering comparison, and the new model is not
        /// simply appended.
        /// </summary>
        private void MessagesAddSorted(MessageModel newMessageModel)
        {
            if (Device.RuntimePlatform == Device.UWP)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Messages.AddSorted(newMessageModel, DoCompare);
                });
            }
            else
            {
                Messages.AddSorted(newMessageModel, DoCompare);
            }
        }
        private void MessagesRemove(MessageModel message)
        {
            if (Device.RuntimePlatform == Device.UWP)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Messages.Remove(message);
                });
            }
            else
            {
                Messages.Remove(message);
            }
        }
        public ICommand ForwardMessageCommand =>
            new Command<object>(async obj =>
            {
                // The command parameter is cast to MessageModel, so any other argument type
                // throws. The forward view opens over the current modal.
                await NavigationService.NavigateModallyOffCurrentAsync(new ForwardMessageView((MessageModel)obj));
            });

        public ICommand ResendMessageCommand =>
            new Command<object>(async obj =>
            {
                if (obj == null)
                    return;
                var messageModel = (MessageModel)obj;
                // Resend, delete, reply and copy act on the message and then await GoBack to leave
                // the page the action was chosen from.
                ResendMessage(messageModel);
                await GoBack();
            });

        public ICommand DeleteMessageCommand =>
            new Command<object>(async obj =>
            {
                var messageModel = (MessageModel)obj;
                // true passes deletion for everyone, not only the local copy, to the channel
                // manager.
                DeleteMessage(messageModel, true);
                await GoBack();
            });

        public ICommand ReplyMessageCommand =>
            new Command<object>(async obj =>
            {
                var messageModel = (MessageModel)obj;
                QuoteMessage(messageModel);
                await GoBack();
            });

        public ICommand ShareMessageCommand =>
            new Command<object>(async obj =>
            {
                var messageModel = (MessageModel)obj;
                // we need to GoBack here because after the share, it wont pop it off the top.
                await GoBack();

                try
                {
                    // The share confirmation and download run after the page has been popped.
                    // Exceptions from them are logged and not rethrown.
                    await DownloadMessage(messageModel);
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                }
            });

        public ICommand DeliveryReportCommand =>
            new Command<object>(async obj =>
            {
                // Opens the delivery report for the message over the current modal.
                await NavigationService.NavigateModallyOffCurrentAsync(new DeliveryReportView((MessageModel)obj));
            });

        public ICommand CopyTextCommand =>
            new Command<object>(async obj =>
            {
                var messageModel = (MessageModel)obj;
                // The clipboard is written only when GetCopyText returns text. Non-text messages
                // give an empty string and leave the clipboard untouched, but GoBack still runs.
                var text = GetCopyText(messageModel);

                if (!string.IsNullOrEmpty(text))
                {
                    await Clipboard.SetTextAsync(text);
                }

                await GoBack();
            });

        public ICommand ViewProfileCommand =>
            new Command<object>(async obj =>
            {
                var messageModel = (MessageModel)obj;
                // Looks up the sender's directory profile in this thread's network, then opens it
                // over the current modal with the sender id and Thread.Carespace.
                var userDirectory =
                    await _directoryManager.RetrieveProfileInfo(messageModel.Message.SenderUserId, Thread.NetworkId);

                await NavigationService.NavigateModallyOffCurrentAsync(new DirectoryUserView(new DirectoryUserModel(userDirectory, messageModel.Message.SenderUserId,Thread.Carespace)));
            });

        public ICommand PinToPinnedMediaCommand =>
             new Command<object>(async obj =>
             {
                 // Only media messages are handled; other types do nothing. The unencrypted bytes
                 // come through the media service callback and are handed, with the media's MIME
                 // type, to ImageInfoView for display. When the user confirms with a caption, a
                 // PinnedMedia with a new short GUID is saved to the repository first and then
                 // sent to the channel. Any failure is logged, and UserIsInModal is reset in
                 // finally whether or not the pin worked.
                 var messageModel = (MessageModel)obj;
                 ChannelMediaMessageHelper mediaHelper = null;

                 if (messageModel.Message is ChannelMediaMessage)
                 {
                     var pinnedMediaRepository = Ioc.Get<PinnedMediaRepository>();
                     if (messageModel is MediaMessageModel)
                         mediaHelper = (messageModel as MediaMessageModel).ChannelMediaMessageHelper;

                     byte[] sourceMedia = new byte[2];
                     _mediaService.RetrieveUnencryptedMediaContent(mediaHelper.SharedMediaId, (data) =>
                         sourceMedia = data.ToArray()
                     );

                     UserIsInModal = true;
                     await NavigationService.NavigateModallyOffCurrentAsync(new ImageInfoView(ImageInfoTypes.Pin, sourceMedia, mediaHelper.MimeType, async (string caption) =>
                     {
                         try
                         {
                             var pinnedMedia = new PinnedMedia(ShortGuid.NewGuid(), Thread.ChannelId, caption, mediaHelper.SharedMediaId);

                             pinnedMediaRepository.Save(pinnedMedia);
                             await _channelManager.SendPinnedMediaMessage(pinnedMedia, mediaHelper.SharedMedia(), Thread.ChannelId, caption);
                         }
                         catch (Exception e)
                         {
                             LogManager.Error(e.Message, e);
                         }
                         finally
                         {
                             UserIsInModal = false;
                         }
                     }, true));
                 }
             });
    }
}
