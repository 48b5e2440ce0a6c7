/*
 * Shows a chat thread and handles the message editor, the attachment and mention panels and
 * scrolling for it. The constructor picks a view model class from the thread's channel type and
 * makes it the binding context. Each time the page appears, it gives that view model callbacks for
 * scrolling, showing quotes and hiding the keyboard, restores the saved draft and reports the
 * channel as visible; when the page disappears it saves the draft and clears that state. Each edit
 * in the message editor estimates the cursor position, takes the whitespace-bounded word around it
 * and, if that word starts with @, filters users and opens the mention panel; picking a user swaps
 * the word for that user's name. Both panels start pushed below the page by negative margins and
 * slide in and out with translate animations, with boolean flags recording which panels are open.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lanveria.Forms.Controls.Framework;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.ViewManagement;
using Lanveria.Forms.Models;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Forms.Services;
using Sentry;

namespace Lanveria.Forms.Views.Threads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatView : BaseContentPage<ChatViewModel>, IDisposable
    {
        /// <summary>
        /// Makes Dispose(bool) do its work only once, whether it is reached from Dispose() or from
        /// the finalizer.
        /// </summary>
        protected bool disposed;
        /// <summary>
        /// Makes OnSizeAllocated set the panel margins only on the first size allocation.
        /// </summary>
        private bool _setInitialLayout = false;
        /// <summary>
        /// The two panel flags have opposite senses: this one is true while the attachment panel is
        /// closed, while _isMentionShowing is true while the mention panel is open.
        /// </summary>
        private bool _isAttachmentHidden = true;
        private bool _isMentionShowing;
        /// <summary>
        /// Blocks re-entry only while the scroll callbacks run; the scroll itself is scheduled and
        /// runs after the flag is cleared.
        /// </summary>
        private bool isBusyScrolling = false;
        /// <summary>
        /// Estimated cursor index into the editor text, written by MessageEditor_TextChanged and
        /// read by LookForMentions and ListView_ItemSelected; it is 0 whenever the editor is empty.
        /// </summary>
        private int _cursorposition = 0;

        /// <summary>
        /// Set once in the constructor and used as the BindingContext; other members read either
        /// this field or the base class ViewModel property.
        /// </summary>
        private ChatViewModel viewModel;

        string channelId;
        Type channelType;
        bool v;

        /// <summary>
        /// Treats a thread as patient care exactly when its MessageCategory is Patient, and passes
        /// no mention message id.
        /// </summary>
        public ChatView(ThreadModel threadModel) : this(threadModel, threadModel.MessageCategory == MessageCategory.Patient)
        {
        }

        public ChatView(ThreadModel threadModel, bool isPatientCare, string mentionsMessageId = "")
        {
            // InitializeComponent has to run first because the next two lines use elements
            // declared in XAML, such as mentionListView.
            InitializeComponent();
            ApplyBindings();
            mentionListView.ItemTemplate = CreateUserTemplate();

            LogManager.Debug($"Entering Chatview for thread {threadModel.ServerChannelId}");

            // On UWP the spin methods return early, so the camera label gets here the glyph that
            // AnimateInPlaySpinLabel would otherwise set.
            if (Device.RuntimePlatform == "UWP")
            {
                cameraLabel.Text = "\uF48A";
            }

            // The view model class is chosen by exact Type match, and any other channel type falls
            // through to PrivateMessageChannelChatViewModel. Arguments are passed by parameter
            // name, so these names must match the constructor parameters of each view model.
            if (threadModel.ChannelType == typeof(PatientGroupChannel))
            {
                viewModel = Ioc.Get<PatientGroupChannelChatViewModel>(
                    new Ninject.Parameters.ConstructorArgument("threadModel", threadModel),
                    new Ninject.Parameters.ConstructorArgument("isPatientCare", isPatientCare),
                    new Ninject.Parameters.ConstructorArgument("mentionsMessageId", mentionsMessageId));
            }
            else if (threadModel.ChannelType == typeof(PrivateGroupChannel))
            {
                viewModel = Ioc.Get<PrivateGroupChannelChatViewModel>(
                    new Ninject.Parameters.ConstructorArgument("threadModel", threadModel),
                    new Ninject.Parameters.ConstructorArgument("isPatientCare", isPatientCare),
                    new Ninject.Parameters.ConstructorArgument("mentionsMessageId", mentionsMessageId));
            }
            else if (threadModel.ChannelType == typeof(PublicGroupChannel))
            {
                viewModel = Ioc.Get<PublicGroupChannelChatViewModel>(
                    new Ninject.Parameters.ConstructorArgument("threadModel", threadModel),
                    new Ninject.Parameters.ConstructorArgument("isPatientCare", isPatientCare),
                    new Ninject.Parameters.ConstructorArgument("mentionsMessageId", mentionsMessageId));
            }
            else
            {
                viewModel = Ioc.Get<PrivateMessageChannelChatViewModel>(
                    new Ninject.Parameters.ConstructorArgument("threadModel", threadModel),
                    new Ninject.Parameters.ConstructorArgument("isPatientCare", isPatientCare),
                    new Ninject.Parameters.ConstructorArgument("mentionsMessageId", mentionsMessageId));
            }

            BindingContext = viewModel;
        }

        /// <summary>
        /// From the finalizer only the disposed flag changes, because the view model is released
        /// only when disposing is true.
        /// </summary>
        ~ChatView() => this.Dispose(disposing: false);

        /// <summary>
        /// Runs the review check and the log line before cleanup; the log reads viewModel.Thread,
        /// so the constructor must have finished.
        /// </summary>
        public void Dispose()
        {
            ReviewAppService.CheckAndShowReview();

            LogManager.Debug($"Disposing Chatview for thread {viewModel.Thread.ServerChannelId}");
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                ViewModel.Dispose();
            }

            disposed = true;
        }

        /// <summary>
        /// Returns null unless the security context is Established, so the ?. calls below publish
        /// nothing until that state is reached.
        /// </summary>
        private EventBus eventBus() => Ioc.Get<SecurityContext>().State == SecurityContext.ContextState.Established ? Ioc.Get<EventBus>() : null;

        /// <summary>
        /// Runs on every appearance and replaces the view model callbacks each time, so each
        /// callback works on this page's controls.
        /// </summary>
        protected override void OnAppearing()
        {
            LogManager.Debug("OnAppearing Chatview for thread " + viewModel.Thread.ServerChannelId);

            eventBus()?.Publish(new ChannelVisibilityChanged(true));

            //We have to initiate the -method here before it can be called
            //from the ChatViewmodel
            ViewModel.MovetoLastMessage = () =>
            {
                if (isBusyScrolling) return;

                isBusyScrolling = true;

                // With two messages or fewer there is nothing to scroll; for example, two messages
                // leave the list as it is.
                if (ViewModel.Messages.Count > 2)
                    MoveToBottom();

                isBusyScrolling = false;
            };

            //We have to initiate the -method here before it can be called
            //from the ChatViewmodel
            ViewModel.MovetoIndexMessage = (messageIndex) =>
            {
                if (isBusyScrolling) return;

                isBusyScrolling = true;

                if (ViewModel.Messages.Count > 2)
                {
                    // Waits 100 ms on the main thread before scrolling. UWP scrolls
                    // messageslistview and other platforms scroll messagesCollectionView; Android
                    // puts the target item at the start, and other platforms put it in the center.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(100);

                        if (Device.RuntimePlatform == "UWP")
                        {
                            messageslistview.ScrollTo(messageIndex, -1, ScrollToPosition.Center, false);
                        }
                        else
                        {
                            ScrollToPosition pos = ScrollToPosition.Center;
                            if (Device.RuntimePlatform == "Android")
                            {
                                pos = ScrollToPosition.Start;
                            }
                            messagesCollectionView.ScrollTo(messageIndex, -1, pos, false);
                        }

                    });
                }

                isBusyScrolling = false;
            };

            // A tap on the message list closes both panels.
            ViewModel.ListViewTapped = () =>
            {
                AnimateOutAttachmentGrid();
                AnimateOutMentionGrid();
            };

            // The draft is written into the editor through the main thread dispatcher;
            // OnDisappearing saves it again.
            var draft = ViewModel.GetDraft();
            if (!string.IsNullOrEmpty(draft))
            {
                Device.BeginInvokeOnMainThread(() => messageEditor.Text = draft);
            }

            //And remove the notifications for the last message if we are sent
            //to chatview from notification
            ViewModel.ClearNotifications();
            // Cleared again by App.ClearCurrentlyVisibleChannel in OnDisappearing.
            App.SetCurrentlyVisibleChannel(ViewModel.Thread.ChannelId);

            // Star widths are proportions: 80/10/10 gives the middle column, with ImageTest in it,
            // a tenth of the width, and 90/0/10 collapses that column when the quote has no media.
            ViewModel.SetQuoteMessage = (media) =>
            {
                if (media)
                {
                    ImageTest.IsVisible = true;
                    QuoteGrid.ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)}
                    };
                }
                else
                {
                    ImageTest.IsVisible = false;
                    QuoteGrid.ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(90, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)}
                    };
                }
                QuoteGrid.IsVisible = true;
                OnPropertyChanged(nameof(QuoteGrid));
            };

            // Hiding the quote goes through the main thread dispatcher, but SetQuoteMessage
            // changes the grid directly on the calling thread.
            ViewModel.ClearQuoteMessage = () => Device.BeginInvokeOnMainThread(() => QuoteGrid.IsVisible = false);

            ViewModel.HideiOSKeyboard = () =>
            {
                messageEditor.CloseiOSKeyboard();
            };

            // base.OnAppearing runs only after every callback is assigned.
            base.OnAppearing();

            if (Device.RuntimePlatform == "UWP")
                messageEditor.Focus();
        }

        /// <summary>
        /// Returns false when the removed patient group is this page's thread and true for any
        /// other thread.
        /// </summary>
        public bool DisplayClose(PatientGroupRemoved evt)
        {
            if (evt.ServerChannelId == ViewModel.Thread.ServerChannelId)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Reverses OnAppearing: reports the channel as hidden, saves the current editor text as
        /// the draft and clears the visible channel.
        /// </summary>
        protected override void OnDisappearing()
        {
            eventBus()?.Publish(new ChannelVisibilityChanged(false));

            //If user was typing the new message, save it to to draft
            ViewModel.SaveDraft(messageEditor.Text);
            App.ClearCurrentlyVisibleChannel();

            LogManager.Debug("OnDisappearing Chatview for thread " + viewModel.Thread.ServerChannelId);

            base.OnDisappearing();
        }

        /// <summary>
        /// Moves each panel down by its own height through a negative bottom margin (fixed 130 and
        /// 150 on UWP). Translating up by the same amount then brings it into view, and translating
        /// back to 0 hides it.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (!this._setInitialLayout)
            {
                if (Device.RuntimePlatform == "UWP")
                {
                    this.attachmentGrid.Margin = new Thickness(0, 0, 0, -130);
                    this.mentionsGrid.Margin = new Thickness(0, 0, 0, -150);
                }
                else
                {
                    this.attachmentGrid.Margin = new Thickness(0, 0, 0, -attachmentGrid.Height);
                    this.mentionsGrid.Margin = new Thickness(0, 0, 0, -mentionsGrid.Height);
                }
                this._setInitialLayout = true;
            }
        }

        /// <summary>
        /// Fades to opaque over 100 ms and slides up over 150 ms. The animations are not awaited,
        /// so the flag is set at once.
        /// </summary>
        private void AnimateInMentionGrid()
        {
            if (!_isMentionShowing)
            {
                mentionsGrid.FadeTo(1, 100);
                if (Device.RuntimePlatform == "UWP")
                {
                    mentionsGrid.TranslateTo(0, -150, 150, Easing.Linear);
                }
                else
                {
                    mentionsGrid.TranslateTo(0, -mentionsGrid.Height, 150, Easing.Linear);
                }

                _isMentionShowing = true;
            }
        }

        /// <summary>
        /// Undoes AnimateInMentionGrid by fading to transparent and moving back to the hidden
        /// offset.
        /// </summary>
        private void AnimateOutMentionGrid()
        {
            if (_isMentionShowing)
            {
                mentionsGrid.FadeTo(0, 100);
                mentionsGrid.TranslateTo(0, 0, 150, Easing.Linear);
                _isMentionShowing = false;
            }
        }

        /// <summary>
        /// Like the mention panel but over 200 ms, and it also changes the attachment label glyph
        /// while the panel is open.
        /// </summary>
        private void AnimateInAttachmentGrid()
        {
            if (_isAttachmentHidden)
            {
                attachmentLabel.Text = "\uF045";
                attachmentGrid.FadeTo(1, 100);
                if (Device.RuntimePlatform == "UWP")
                {
                    attachmentGrid.TranslateTo(0, -130, 200, Easing.Linear);
                }
                else
                {
                    attachmentGrid.TranslateTo(0, -attachmentGrid.Height, 200, Easing.Linear);
                }
                _isAttachmentHidden = false;
            }
        }

        private void AnimateOutAttachmentGrid()
        {
            if (!_isAttachmentHidden)
            {
                attachmentLabel.Text = "\uF3E2";
                attachmentGrid.FadeTo(0, 100);
                attachmentGrid.TranslateTo(0, 0, 200, Easing.Linear);
                _isAttachmentHidden = true;
            }
        }

        /// <summary>
        /// Does nothing on UWP; on other platforms it sets the camera label to the glyph that is
        /// shown while the editor has text.
        /// </summary>
        private void AnimateInPlaySpinLabel()
        {
            if (Device.RuntimePlatform == "UWP")
                return;

            cameraLabel.RotateTo(360, 200, Easing.CubicInOut);
            cameraLabel.Text = "\uF48A";
            cameraLabel.Rotation = 0;
        }

        /// <summary>
        /// Does nothing on UWP; on other platforms it sets the camera label glyph that is shown
        /// while the editor is empty.
        /// </summary>
        private void AnimateOutCameraSpinLabel()
        {
            if (Device.RuntimePlatform == "UWP")
                return;

            cameraLabel.RotateTo(360, 200, Easing.CubicInOut);
            cameraLabel.Text = "\uF100";
            cameraLabel.Rotation = 0;
        }

        /// <summary>
        /// Opens the attachment panel if it is closed and closes it if it is open.
        /// </summary>
        private void AttachmentCommand(object sender, EventArgs e)
        {
            if (_isAttachmentHidden)
                AnimateInAttachmentGrid();
            else
                AnimateOutAttachmentGrid();
        }

        /// <summary>
        /// Hides the quote bar at once and tells the view model to drop the quoted message.
        /// </summary>
        void CloseQuoteCommand(object sender, System.EventArgs e)
        {
            this.QuoteGrid.IsVisible = false;
            this.viewModel.RemoveQuoteMessage();
        }

        /// <summary>
        /// An empty editor resets the cursor to 0, shows the attachment button again and closes the
        /// mention panel. Any text hides the attachment button and panel, then estimates the cursor
        /// position before looking for a mention.
        /// </summary>
        void MessageEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.IsNull() || e.NewTextValue.IsNull())
                return;

            if (e.NewTextValue.Length == 0)
            {
                _cursorposition = 0;
                attachmentLabel.IsVisible = true;
                AnimateOutCameraSpinLabel();
                if (_isMentionShowing)
                    AnimateOutMentionGrid();
                return;
            }
            if (e.NewTextValue.Length > 0)
            {
                attachmentLabel.IsVisible = false;
                AnimateOutAttachmentGrid();
                AnimateInPlaySpinLabel();

                if ((e.OldTextValue != null) && (e.NewTextValue != null))
                {
                    // The cursor is taken as one past the first position where old and new text
                    // differ when the text grew, which fits a single typed character, and at that
                    // position when it shrank. Example: old "abc", new "abXc" gives 2 matching
                    // characters, so the cursor is 3, just after the X. When appending, "hi @an"
                    // to "hi @ann" gives 6 + 1 = 7; deleting back to "hi @an" gives 6.
                    _cursorposition = e.OldTextValue.Zip(e.NewTextValue, (c1, c2) => c1 == c2).TakeWhile(b => b).Count() + (e.NewTextValue.Length > e.OldTextValue.Length ? 1 : 0);
                    Console.WriteLine(string.Format("cursor position:{0}", _cursorposition));
                }
                else
                {
                    // With no old text the cursor is taken to be at the end: for example, new text
                    // "hi" gives 2.
                    _cursorposition = e.NewTextValue.Length;
                    Console.WriteLine(string.Format("cursor position:{0}", _cursorposition));
                }

                LookForMentions(e.NewTextValue);
            }
        }

        private void LookForMentions(string messagedata)
        {
            string token = string.Empty;
            try
            {
                int cursorPosition = _cursorposition;

                int first = FindTokenStart(messagedata, cursorPosition);
                int last = FindTokenEnd(messagedata, cursorPosition);

                Console.WriteLine(string.Format("first {0} last {1}", first, last));

                if (last == -1 || first == -1)
                    return;

                token = messagedata.Substring(first, (last - first));

                Console.WriteLine(string.Format("first {0} last {1} token {2}", first, last, token));

                if (!string.IsNullOrEmpty(token) && token.StartsWith("@") && token.Length > 1 && !token.EndsWith(" "))
                {
                    string[] mentiontokens = token.Split(' ');
                    if (mentiontokens.Length > 1)
                        return;

                    var mention = mentiontokens.FirstOrDefault()?.ToLower();
                    // Lowercased with the leading @ removed, so "@Ann" searches for "ann". The
                    // panel opens only if FilteredUsers, read right after this, has an entry;
                    // otherwise the code falls through and closes it.
                    ViewModel.SearchText = mention.TrimStart('@');

                    if (ViewModel.FilteredUsers.Count() > 0)
                    {
                        AnimateInMentionGrid();
                        return;
                    }
                }

                AnimateOutMentionGrid();
            }
            catch (Exception ex)
            {
                SentrySdk.CaptureException(ex);
            }
        }

        public int FindTokenStart(string text, int cursor)
        {
            int start = cursor;

            if (text.Length < cursor)
                return -1;

            while (start > 0)
            {
                if (char.IsWhiteSpace(text[start - 1]) == false)
                    start--;
                else
                    break;
            }
            while (start < cursor && char.IsWhiteSpace(text[start]))
                start++;
            return start;
        }

        public int FindTokenEnd(string text, int cursor)
        {
            int end = cursor;
            int len = text.Length;
            while (end < len)
            {
                if (char.IsWhiteSpace(text[end]))
                    return end;
                end++;
            }
            return end;
        }

        public string TerminateTokenFormatted(string text)
        {
            int len = text.Length;
            // Trims to last non-whitespace character
            while (len > 0 && char.IsWhiteSpace(text[len - 1]))
                len--;

            // If no additional whitespace after token, add terminating space
            if (len > 0 && len < text.Length)
                return text;

            return text + " ";
        }

        /// <summary>
        /// Starts modal back navigation without awaiting it; returning true tells the platform that
        /// the back press was handled here.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            NavigationService.NavigateModallyBackAsync(true);
            return true;
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem.IsNotNull())
            {
                try
                {
                    var user = (UserModel)e.SelectedItem;
                    var name = user.Name.Replace(" ", "");

                    int cursorPosition = _cursorposition;

                    var first = FindTokenStart(messageEditor.Text, cursorPosition);
                    var last = FindTokenEnd(messageEditor.Text, cursorPosition);

                    Console.WriteLine(string.Format("first {0} last {1}", first, last));

                    if (last == -1 || first == -1)
                        return;

                    var token = messageEditor.Text.Substring(first, (last - first));

                    // The replacement starts at the token start. Example: "hi @an" with cursor 6
                    // and token "@an" gives a start of 3, and the result is "hi @Ann".
                    int newCursorPosition = first;

                    if (newCursorPosition >= 0)
                    {
                        messageEditor.Text = messageEditor.Text.ReplaceAt(newCursorPosition, token.Length, "@" + name);
                    }
                }
                catch (Exception ex)
                {
                    SentrySdk.CaptureException(ex);
                }

                AnimateOutMentionGrid();

                //Reset item in listview
                mentionListView.SelectedItem = null;

                //Set editor focus
                messageEditor.Focus();
            }
        }

        /// <summary>
        /// Each attachment option closes the panel first and then runs its view model command with
        /// an empty string as the parameter.
        /// </summary>
        private void Camera_Tapped(object sender, EventArgs e)
        {
            AnimateOutAttachmentGrid();
            ViewModel.CameraCommand.Execute("");
        }

        private void Image_Tapped(object sender, EventArgs e)
        {
            AnimateOutAttachmentGrid();
            ViewModel.ImageCommand.Execute("");
        }

        private void Forms_Tapped(object sender, EventArgs e)
        {
            AnimateOutAttachmentGrid();
            ViewModel.RequestFormCommand.Execute("");
        }

        private void Checklist_Tapped(object sender, EventArgs e)
        {
            AnimateOutAttachmentGrid();
            ViewModel.RequestChecklistCommand.Execute("");
        }

        private void Documents_Tapped(object sender, EventArgs e)
        {
            AnimateOutAttachmentGrid();
            ViewModel.DocumentsCommand.Execute("");
        }

        private void Contacts_Tapped(object sender, EventArgs e)
        {
            AnimateOutAttachmentGrid();
            ViewModel.ContactsCommand.Execute("");
        }

        /// <summary>
        /// A tap anywhere on the chat grid moves focus to the message editor.
        /// </summary>
        private void ChatGrid_Tapped(object sender, System.EventArgs e)
        {
            messageEditor.Focus();
        }

        /// <summary>
        /// Sends the "hideioskeyboard" message through MessagingCenter with this page as the
        /// sender.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "hideioskeyboard");
        }

        /// <summary>
        /// On platforms other than UWP, focusing the editor scrolls to the latest message through
        /// the callback assigned in OnAppearing.
        /// </summary>
        private void messageEditor_Focused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform != "UWP")
                ViewModel.MovetoLastMessage();
        }

        /// <summary>
        /// Waits 100 ms, then scrolls on the main thread. On platforms other than UWP it brings
        /// item 0 to the end position and hides the jump button, and item 0 is also the index that
        /// the scroll handler treats as the bottom.
        /// </summary>
        async Task MoveToBottom()
        {
            await Task.Delay(100);
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Device.RuntimePlatform == "UWP")
                {
                    messageslistview.ScrollToBottom();
                }
                else
                {
                    messagesCollectionView.ScrollTo(0, -1, ScrollToPosition.End, false);
                    scrollToBottomButton.IsVisible = false;
                }
            });
        }

        /// <summary>
        /// Ignored while MessagesNotLoaded is true; after that, the jump-to-bottom button shows
        /// whenever the first visible item is not item 0.
        /// </summary>
        private void MessagesCollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (ViewModel.MessagesNotLoaded)
                return;

            if (e.FirstVisibleItemIndex == 0)
            {
                scrollToBottomButton.IsVisible = false;
            }
            else
            {
                scrollToBottomButton.IsVisible = true;
            }
        }

        /// <summary>
        /// MoveToBottom is not awaited here, so the handler returns before the delayed scroll runs.
        /// </summary>
        void scrollToBottomButton_Clicked(object sender, System.EventArgs e)
        {
            MoveToBottom();
        }
    }
}
