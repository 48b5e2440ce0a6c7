/*
 * Holds the state behind a chat thread screen: its message list, members, input text, menus and
 * history paging. The constructor stores the injected managers, subscribes two events and the
 * timer poll, and creates empty Messages and Users collections; InitializeAsync then loads stored
 * messages and members. Incoming events for this channel become MessageModels through
 * BuildReceivedMessage and enter Messages through AddHandlerMessage on the main thread, which
 * skips duplicate Ids and inserts in DoCompare order. PopulateMessages records the earliest
 * TimeSent for each message kind so LoadEarlierMessagesAsync can page further back, and
 * _loadedMessages against _totalMessages decides whether older stored messages remain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Controllers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Shared.Media;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.ViewManagement;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;
using SecurityContext = Lanveria.Mobile.Mothership.Domain.Security.SecurityContext;
namespace Lanveria.Forms.ViewModels.Threads
{
    public partial class ChatViewModel : BaseViewModel
    {
        /// <summary>
        /// Set while LoadEarlierMessagesAsync is fetching, so that a second page request returns
        /// immediately.
        /// </summary>
        public bool IsBusyLoadingFromRepo
        {
            get => _isBusyLoadingFromRepo;
            set
            {
                _isBusyLoadingFromRepo = value; 
                OnPropertyChanged("IsBusyLoadingFromRepo");
            }
        }

        /// <summary>
        /// Starts true and latches to false the first time this getter sees a non-empty Messages.
        /// Only this getter changes it, so it never returns to true.
        /// </summary>
        public bool MessagesNotLoaded
        {
            get
            {
                if (_messagesNotLoaded && !this.Messages.IsNullOrEmpty())
                    _messagesNotLoaded = false;
                return _messagesNotLoaded;
            }
        }

        /// <summary>
        /// The constructor sets this to 1.
        /// </summary>
        public int ItemThreshold
        {
            get => _itemThreshold;
            set
            {
                _itemThreshold = value;
                OnPropertyChanged("ItemThreshold");
            }
        }

        public string EncryptionKey { get; protected set; }

        /// <summary>
        /// Read from the configuration repository on every access, so it is not cached.
        /// </summary>
        public int GetSendMethod => _appConfigRepository.GetSendMessageMethod();

        /// <summary>
        /// Mirrors the value onto Thread.IsMuted but raises no change notification, and
        /// ShowEclipseMenu reads it to choose between Mute and Unmute.
        /// </summary>
        public bool IsMuted
        {
            get => _isMuted;
            protected set
            {
                _isMuted = value;
                Thread.IsMuted = value;
            }
        }

        public bool ShowConnectingMessage
        {
            get => _showConnectingMessage;
            protected set
            {
                _showConnectingMessage = value;
                OnPropertyChanged("ShowConnectingMessage");
            }
        }

        /// <summary>
        /// Computed on first use from the runtime type of the stored channel for this thread, then
        /// cached in _channelType.
        /// </summary>
        Type ChannelType 
        {
            get
            {
                if(_channelType == null)
                {
                    var channel = _channelDataView.GetById(Thread.ChannelId);
                    _channelType = channel.GetType();
                }
                return _channelType;
            }
        }

        public ThreadModel Thread
        {
            get => _thread;
            set
            {
                _thread = value;
                OnPropertyChanged("Thread");
            }
        }

        public bool IsPatientCare
        {
            get => _isPatientCare;
            set
            {
                _isPatientCare = value; 
                OnPropertyChanged("IsPatientCare");
            }
        }

        public bool LastMessageVisible { get; set; } = true;
        public Queue<MessageModel> DelayedMessages { get; set; } = new Queue<MessageModel>();

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged("SearchText");
                OnPropertyChanged("FilteredUsers");
            }
        }

        /// <summary>
        /// Builds a new collection on every read, always without the local user. With search text
        /// it keeps members whose Name starts with it, ignoring case and skipping empty names: "jo"
        /// matches "John" but not "Mary Jones". SearchText and Users both raise a change for this
        /// property.
        /// </summary>
        public ObservableCollection<UserModel> FilteredUsers
        {
            get
            {
                if (!string.IsNullOrEmpty(SearchText))
                {
                    // The null-conditional guards only Users being null here. The branch below
                    // without search text does not use it.
                    var list = Users?.ToList()?.Where(s => s.UserId != _securityContext.UserId &&
                                                          !string.IsNullOrEmpty(s.Name) &&
                                                          s.Name.ToLower().StartsWith(SearchText.ToLower()));
                    return new ObservableCollection<UserModel>(list);
                }
                
                return new ObservableCollection<UserModel>(Users.Where(x => x.UserId != _securityContext.UserId));
            }
        }

        /// <summary>
        /// The setter also hands the collection to _messageController.ChannelMembers, so built
        /// messages see the current members.
        /// </summary>
        public ObservableCollection<UserModel> Users
        {
            get => _users;
            set
            {
                _users = value;
                _messageController.ChannelMembers = _users;
                OnPropertyChanged("Users");
                OnPropertyChanged("FilteredUsers");
            }
        }

        /// <summary>
        /// Returns SendCommand when there is text and CameraCommand when the input is empty. The
        /// Message setter raises a change for this property so the button switches as the user
        /// types.
        /// </summary>
        public ICommand CameraSendCommand
        {
            get
            {
                if(Message.IsNotNullOrEmpty() && Message.Length > 0)
                    return SendCommand;
                else
                    return CameraCommand;
            }
        }

        /// <summary>
        /// Writes are ignored unless the thread is patient care, so the info text never shows in
        /// other threads.
        /// </summary>
        public bool ShowInfoText
        {
            get => showInfoText;
            set
            {
                if(IsPatientCare)
                {
                    showInfoText = value;
                    OnPropertyChanged("ShowInfoText");
                }
            }
        }

        /// <summary>
        /// Has no change notification, so a later change will not reach a bound view.
        /// </summary>
        public string InfoText
        {
            get => _infoText;
            set => _infoText = value;
        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged("CameraSendCommand");
                OnPropertyChanged("Message");
            }
        }

        public ObservableCollection<MessageModel> Messages
        {
            get => _messages;
            set
            {
                _messages = value;
                OnPropertyChanged("Messages");
            }
        }
        public ReplyMessageModel ReplyMessageModel
        {
            get => _replyMessageModel;
            set
            {
                _replyMessageModel = value;
                OnPropertyChanged("ReplyMessageModel");
            }
        }

        public string QuoteWidthCol1
        {
            get => _quoteWidthCol1;
            set {
                _quoteWidthCol1 = value;
                OnPropertyChanged("QuoteWidthCol1");
            } 
        }

        public string QuoteWidthCol2
        {
            get => _quoteWidthCol2;
            set { 
                _quoteWidthCol2 = value; 
                OnPropertyChanged("QuoteWidthCol2"); 
            }
        }

        public bool ShowScrollTap { get; set; }

        public int PendingMessageCount { get; set; }

        /// <summary>
        /// Computed from PendingMessageCount, whose setter raises no notification for it.
        /// </summary>
        public bool PendingMessageCountVisible => PendingMessageCount > 0;

        public Xamarin.Forms.Image CameraImage { get; set; }

        public bool ShowMessageGrid
        {
            get => _showMessageGrid;
            set
            {
                _showMessageGrid = value;
                OnPropertyChanged("ShowMessageGrid");
            }
        }

        /// <summary>
        /// Copied from the stored UserChannel. A value of 2 with no older stored messages shows the
        /// load button and the Restore messages menu entry, and a value of 1 after a server reload
        /// removes the button.
        /// </summary>
        public int PendingHistoryReload { get; protected set; }

        public Channel _channel { get; set; }

        /// <summary>
        /// Both visibility values are re-evaluated on every read.
        /// </summary>
        public bool RequestFormsVisible => CanRequestForms();

        public bool RequestChecklistVisible => CanRequestChecklists();

        protected readonly SecurityContext _securityContext;
        private readonly ChannelMediaMessageRepository _channelMediaMessageRepository;
        private readonly ChannelMenuManager _channelMenuManager;
        protected readonly ChannelDataView _channelDataView;
        protected readonly ChannelMessageDataView _channelMessageDataView;
        protected readonly EventBus _eventBus;
        protected readonly ChannelManager _channelManager;
        protected readonly FormsManager _formsManager;
        protected readonly ChecklistManager _checklistManager;
        protected readonly NetworkUserManager dus;
        protected readonly AppConfigRepository _appConfigRepository;
        private readonly ChannelCommunicationService _channelCommunicationService;
        private readonly DirectoryManager _directoryManager;
        protected readonly MediaService _mediaService;
        private bool _isBusyLoadingFromRepo;
        private bool _messagesNotLoaded = true;
        /// <summary>
        /// Set true while a photo caption modal is open and reset after its send completes.
        /// </summary>
        public bool UserIsInModal = false;
        protected readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        private Boolean showInfoText = false;
        private int _itemThreshold;
        private String _infoText;
        private String _message;
        private bool _isMuted;
        private ObservableCollection<MessageModel> _messages;
        private bool _showConnectingMessage;
        public String LocalUserId;
        /// <summary>
        /// Page size for both the first load and each earlier page.
        /// </summary>
        private readonly int _messageHistoryCount = 200;
        private MessageController _messageController;
        private ObservableCollection<UserModel> _users;
        private Type _channelType;
        private ThreadModel _thread;
        private bool _isPatientCare;
        private string _searchText;
        private bool _showMessageGrid = true;
        /// <summary>
        /// Updated by the ChannelVisibilityChanged handler; while false, ReadChannel does not mark
        /// the channel read.
        /// </summary>
        private bool _isPageVisibile = true;
        private ReplyMessageModel _replyMessageModel;
        private string _quoteWidthCol1 = "80*";
        /// <summary>
        /// Id of a mentioned message to scroll to after the first load; null or empty turns that
        /// off.
        /// </summary>
        private readonly string _displayMentionsMessageId;
        
        private int _totalMessages;
        private int _loadedMessages;
        /// <summary>
        /// Earliest TimeSent seen for each message kind. Each kind is kept separately because
        /// GetHistoryByLocalIdBeforeDate takes one cut-off per kind.
        /// </summary>
        private DateTime _earliestTextMessage;
        private DateTime _earliestImageMessage;
        private DateTime _earliestPinnedImageMessage;
        private DateTime _earliestPinnedImageRemovedMessage;
        private DateTime _earliestInteractiveMessage;
        private DateTime _earliestContactSharingMessage;
        private string _quoteWidthCol2 = "10*";

        /// <summary>
        /// Callbacks that the view assigns so this view model can scroll the list, change the quote
        /// bar or hide the iOS keyboard.
        /// </summary>
        public Action MovetoLastMessage;
        public Action MovetoBottomOfLastMessage;
        public Action ListViewTapped;
        public Action<Boolean> SetQuoteMessage;
        public Action ClearQuoteMessage;
        public Action HideiOSKeyboard;
        public Action<int> MovetoIndexMessage;
        private bool _hideSystemMessages;
        protected List<GroupChannelMemberDataViewItem> _channelMembers;
        private ImageDisplayView _imageDisplayView;

        /// <summary>
        /// Stores the dependencies, subscribes the two events that matter before messages load, and
        /// prepares empty collections. The channel event subscriptions are made later by
        /// LoadMessages.
        /// </summary>
        public ChatViewModel(EventBus eventBus, ChannelManager channelManager, ChannelDataView channelDataView,
            ChannelMessageDataView channelMessageDataView, NetworkUserManager networkUserManager,
            SecurityContext securityContext,
            ChannelMediaMessageRepository channelMediaMessageRepository, AppConfigRepository appConfigRepository,
            ChannelCommunicationService channelCommunicationService, FormsManager formsManager,
            DirectoryManager directoryManager, ChannelMenuManager channelMenuManager,ThreadModel threadModel, bool isPatientCare, 
            PatientGroupChannelRepository patientGroupChannelRepository,
            ChecklistManager checklistManager, String mentionsMessageId)
        {
            ItemThreshold = 1;
            dus = networkUserManager;
            _appConfigRepository = appConfigRepository;
            _channelCommunicationService = channelCommunicationService;
            _securityContext = securityContext;
            _channelMediaMessageRepository = channelMediaMessageRepository;
            _patientGroupChannelRepository = patientGroupChannelRepository;
            _formsManager = formsManager;
            _checklistManager = checklistManager;
            _directoryManager = directoryManager;

            _displayMentionsMessageId = mentionsMessageId;

            // A failure in this block is logged and construction continues, so later fields are
            // still set.
            try
            {
                _mediaService = Ioc.Get<MediaService>();
                _channelDataView = channelDataView;
                _channelMessageDataView = channelMessageDataView;
                _eventBus = eventBus;
                _channelManager = channelManager;
                _channelMenuManager = channelMenuManager;
                // These two subscriptions are made at construction, while the per-message ones
                // wait for LoadMessages.
                _eventBus.Subscribe<MediaMessageWasSentExternally>(Handler);
                _eventBus.Subscribe<ChannelCommunicationServiceStateChanged>(Handler);
                _hideSystemMessages = _appConfigRepository.GetHideSystemMessages();
                LocalUserId = _securityContext.UserId;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            
            _messageController = new MessageController(_securityContext.UserId);
            // Hooks the shared TimerService poll, which updates ShowInfoText and
            // ShowConnectingMessage on each tick.
            TimerService.TimerPollEvent += TimerService_TimerPollEvent;
            InfoText = "tap here for case details";
            // Thread and IsPatientCare are set before the collections because the ShowInfoText
            // setter and other members read them.
            Thread = threadModel;
            IsPatientCare = isPatientCare;

            Messages = new ObservableCollection<MessageModel>();
            CameraImage = new Xamarin.Forms.Image();
            Users = new ObservableCollection<UserModel>();
            PendingHistoryReload = 0;

            SetupPageEvents();

            QuoteWidthCol1 = "80*";
            QuoteWidthCol2 = "10*";
        }

        

        /// <summary>
        /// Loads stored messages first, which also subscribes the event handlers, then the members.
        /// Because of ConfigureAwait(false) the rest may run off the UI thread, and
        /// PopulateMessages marshals its own UI work.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await LoadMessages().ConfigureAwait(false);
            await GetChannelMembersAsync(reload: true).ConfigureAwait(false);
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        /// <summary>
        /// compares the first dates to the second. Is used for ordering messages
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        public int DoCompare(MessageModel arg1, MessageModel arg2)
        {
            // Gives ascending date order on UWP and descending elsewhere. For messages at 10:00
            // and 10:05, UWP lists 10:00 first, while other platforms list 10:05 first, at index
            // 0.
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.UWP)
            {
                return DateTime.Compare(arg1.Date, arg2.Date);
            }
            return DateTime.Compare(arg2.Date, arg1.Date);
        }

        /// <summary>
        /// True while fewer messages have been loaded into the list than the stored total; both
        /// counters grow with live messages in AddHandlerMessage.
        /// </summary>
        public bool HasEarlierMessages()
        {
            return _loadedMessages < _totalMessages;
        }

        private void TimerService_TimerPollEvent()
        {
            ShowInfoText = TimerService.AppPoll;
            // Shows the connecting banner while the channel menu manager is checking for messages.
            ShowConnectingMessage = _channelMenuManager.IsCheckingMessages ? true : false;
        }

        private void HandleMoveToLastMessage()
        {
            MovetoLastMessage();
        }

        #region Get Members
        /// <summary>
        /// The base versions return a snapshot of Users and ignore reload; subclasses can override
        /// them.
        /// </summary>
        public virtual List<UserModel> GetChannelMembers(Boolean reload = false)
        {
            return Users.ToList();
        }

        public virtual Task<List<UserModel>> GetChannelMembersAsync(Boolean reload = false)
        {
            return Task.Run(() => Users.ToList());
        }

        #endregion Get members

        #region admin methods

        /// <summary>
        /// Always false in the base class, which keeps Archive Thread out of the ellipsis menu
        /// unless a subclass overrides this.
        /// </summary>
        public virtual bool IsLocalUserAdmin()
        {
            return false;
        }

        #endregion Menu Methods

        /// <summary>
        /// Adds the load-earlier button once. Its Date of DateTime.MinValue makes it the oldest
        /// item, so it goes at index 0 on UWP (oldest first) and at the end elsewhere (newest
        /// first).
        /// </summary>
        private void ShowRetrieveMessages()
        {
            //Only add one load message button
            if(!this.Messages.IsNullOrEmpty() && this.Messages.Any(m => m is LoadMessagesModel))
                return;

            var load = new LoadMessagesModel();
            load.Date = DateTime.MinValue;
            load.MessageOrigin = MessageOrigin.LoadEarlierMessages;
            load.Command = LoadMessagesCommand;

            if(Device.RuntimePlatform == Device.UWP)
                MessagesAdd(0, load);
            else
                MessagesAdd(this.Messages.Count, load);
        }

        private Tuple<string, string> ProcessMentions(string content)
        {
            string msg = content;
            string displayMsg = content;
            try
            {
                if (content.StartsWith("@"))
                {
                    // Only the first token before a space or line break is compared, and member
                    // names are compared with their spaces removed.
                    var mention = content.Split(new[] { " ", "\n" }, StringSplitOptions.None).FirstOrDefault() ?? "";
                    var member = _channelMembers?.FirstOrDefault(n => ("@" + n.FirstName + n.LastName).Replace(" ", "") == mention);
                    if (member != null)
                    {
                        msg = $"[@{member.UserId}||{member.FirstName + " " + member.LastName}]" + content.Substring(mention.Length);
                    }
                }

                foreach (var member in GetChannelMembers())
                {
                    string atTag = ("@" + member.FirstName + member.LastName).Replace(" ", "");
                    displayMsg = displayMsg.Replace(atTag, $"<U{member.UserId}>");
                }
            }
            catch (Exception e)
            {
                // On an exception the values built so far are returned, so the message is still
                // sent.
                LogManager.Error(e.Message, e);
            }

            // An unchanged display text means there were no tags, and an empty display text
            // signals that to the sender.
            if (displayMsg == content)
                displayMsg = string.Empty;

            return Tuple.Create(msg, displayMsg);
        }

        /// <summary>
        /// Builds the long-press menu for one message from the Can* checks; the order of the checks
        /// is the order of the menu. No menu opens when every check fails, and on Android the
        /// keyboard is hidden before it opens.
        /// </summary>
        async Task ShowMessageItemMenu(MessageModel messageModel)
        {
            List<ThreadMenuModel> threadMenu = new List<ThreadMenuModel>();

            if (CanCopyMessageContent(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF222", Name = "Copy", Command = CopyTextCommand, CommandObject = messageModel });

            if (CanForwardMessage(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF496", Name = "Forward", Command = ForwardMessageCommand, CommandObject = messageModel });

            if (CanShowDeliveryReports(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF64E", Name = "Delivery Reports", Command = DeliveryReportCommand, CommandObject = messageModel });

            if (CanViewUserProfile(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF004", Name = "View Profile", Command = ViewProfileCommand, CommandObject = messageModel });

            if (CanAppendToCaseNotes(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF403", Name = "Append to Case Events", Command = AppendToCaseEventsCommand, CommandObject = messageModel });

            if (CanPinToCase(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF403", Name = "Pin to Case Events", Command = PinToCaseEventsCommand, CommandObject = messageModel });

            if (CanPinToPinnedMedia(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF403", Name = "Pin to Pinned Media", Command = PinToPinnedMediaCommand, CommandObject = messageModel });

            if (CanResendMessage(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF1C0", Name = "Resend Message", Command = ResendMessageCommand, CommandObject = messageModel });

            if (CanDelete(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF1C0", Name = "Delete Message for Everyone", Command = DeleteMessageCommand, CommandObject = messageModel });

            if (CanQuote(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF45A", Name = "Reply", Command = ReplyMessageCommand, CommandObject = messageModel });

            if (CanShareMessage(messageModel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF497", Name = "Share", Command = ShareMessageCommand, CommandObject = messageModel });

            if (threadMenu.Count > 0)
            {
                if (Device.RuntimePlatform == Device.Android)
                    DependencyService.Get<IKeyboardService>().HideKeyboard();
                await NavigationService.NavigateModallyToAsync(new ChatMenuView(threadMenu, messageModel, Thread.ThreadName, Thread.Carespace.Name), true);
            }
        }

        /// <summary>
        /// Builds the thread menu from the channel type. A patient group offers Leave only when it
        /// has more than one member, and public groups get no mute toggle. Thread Media is always
        /// added, so the menu always opens.
        /// </summary>
        async Task ShowEclipseMenu(MessageModel messageModel)
        {
            List<ThreadMenuModel> threadMenu = new List<ThreadMenuModel>();

            if (Thread.ChannelType == typeof(PatientGroupChannel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\u5606", Name = "Case Details", Command = PatientCaseCommand });

            if (Thread.ChannelType == typeof(PrivateGroupChannel) || Thread.ChannelType == typeof(PrivateMessageChannel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF2F9", Name = "Pinned Media", Command = PinnedMediaCommand, CommandObject = Thread });

            if (Thread.ChannelType == typeof(PatientGroupChannel) || Thread.ChannelType == typeof(PrivateGroupChannel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF3EB", Name = "Edit Members", Command = EditMembersCommand, CommandObject = Thread });

            if (IsLocalUserAdmin() && Thread.ChannelType == typeof(PatientGroupChannel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF3D4", Name = "Archive Thread", Command = CloseThreadCommand });

            if (Thread.ChannelType == typeof(PatientGroupChannel) && GetChannelMembers(reload: true).Count() > 1)
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF206", Name = "Leave Thread", Command = LeaveThreadCommand });

            if (Thread.ChannelType == typeof(PrivateMessageChannel) || Thread.ChannelType == typeof(PrivateGroupChannel))
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF206", Name = "Leave Thread", Command = LeaveThreadCommand });

            if (Thread.ChannelType != typeof(PublicGroupChannel))
            {
                if (IsMuted)
                    threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF75E", Name = "Unmute", Command = UnmuteCommand });
                else
                    threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF75E", Name = "Mute", Command = MuteCommand });
            }

            //See if there is a message that is more than the history count load button
            if (PendingHistoryReload == 2 && !HasEarlierMessages())
                threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF493", Name = "Restore messages", Command = RobotMenuLoadMessagesCommand });

            threadMenu.Add(new ThreadMenuModel { MenuIcon = "\uF2E9", Name = "Thread Media", Command = ThreadGalleryCommand });

            if (Device.RuntimePlatform == Device.Android)
                DependencyService.Get<IKeyboardService>().HideKeyboard();

            if (threadMenu.Count > 0)
                await NavigationService.NavigateModallyToAsync(new ChatMenuView(threadMenu, Thread.ThreadName, Thread.Carespace.Name, true), true);
        }

        #region Attachment Test
        /// <summary>
        /// Lets the user pick files and send them as media. One file goes through ImageInfoView and
        /// SendPictures, several go through MultiImageInfoView and SendMediaDataListItems, and a
        /// null or empty result does nothing.
        /// </summary>
        async Task GetDocuments()
        {
            var filelist = await DependencyService.Get<IFileSelectorService>().OpenFilePicker();
            if(filelist != null){
                if(filelist.Count < 1)
                    return;

                if(filelist.Count == 1)
                {
                    UserIsInModal = true;
                    await NavigationService.NavigateModallyToAsync(new ImageInfoView(ImageInfoTypes.New, filelist[0].Data, filelist[0].MimeType.MimeString, caption => SendPictures(filelist, caption), true), true);
                }
                else{
                    var itemList = new List<SendMediaDataModel>();

                    foreach (var fileselectorResult in filelist)
                    {
                        var imgobj = new SendMediaDataModel(fileselectorResult.Data, fileselectorResult.Filename,fileselectorResult.MimeType);
                        itemList.Add(imgobj);
                    }

                    if(itemList.Count > 0) {
                        try {
                            await NavigationService.NavigateModallyToAsync(new MultiImageInfoView(itemList, infoModel => SendMediaDataListItems(infoModel), true), true);
                        } catch (Exception e) {
                            LogManager.Error(e.Message, e);
                        }
                    }
                }
            }
        }
        #endregion

        #region Messages

        /// <summary>
        /// Builds a new Command on every read.
        /// </summary>
        public ICommand RequestChecklistCommand => new Command<object>(_ => UploadChecklistAction());

        /// <summary>
        /// Inserts one message on the main thread. A null message or an Id already in the list is
        /// ignored, a reply is linked to its original if that is loaded, and both counters grow so
        /// HasEarlierMessages stays correct. The list scrolls to the latest message only if the
        /// last message was visible.
        /// </summary>
        private void AddHandlerMessage(MessageModel message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (message == null || Messages.Any(n => n.Id == message.Id))
                    return;

                if (message is ReplyToMessageModel reply)
                    reply.ReplyToModel = Messages.FirstOrDefault(x => x.Id == reply.ReplyToId);

                Messages.AddSorted(message, DoCompare);
                _loadedMessages++;
                _totalMessages++;

                if (LastMessageVisible)
                    HandleMoveToLastMessage();
            });
        }

        /// <summary>
        /// Marks the channel read only while the page is visible.
        /// </summary>
        private void ReadChannel()
        {
            if (_isPageVisibile)
                _channelManager.ReadChannel(Thread.ChannelId);
        }

        /// <summary>
        /// Turns stored messages into models and merges them into Messages. isLoadingFromRepo false
        /// means a first load, which replaces the collection; true means an earlier page, which is
        /// inserted in place.
        /// </summary>
        private void PopulateMessages(List<ChannelMessage> messages, bool isLoadingFromRepo)
        {
            // A message without a sender gets a fixed display name and is flagged as a system
            // message.
            var messageModels = messages.ConvertAll(x => _messageController.BuildMessage(Thread, x,
                x.SenderUserId != null ? dus.GetUserHandle(Thread.NetworkId, x.SenderUserId) : "Lanveria",
                x.SenderUserId == _securityContext.UserId, x.SenderUserId == null));

            _loadedMessages += messageModels.Count;

            if (messages.Count > 0)
            {
                // A kind with no messages in this batch takes the batch's overall earliest time.
                // Example: texts at 9:00 and 9:30, media at 9:10 and no pinned messages give text
                // 9:00, media 9:10 and pinned 9:00.
                var earliest = messages.Min(n => n.TimeSent);
                DateTime EarliestOf<T>() => messages.OfType<T>().Cast<ChannelMessage>().Select(n => n.TimeSent).DefaultIfEmpty(earliest).Min();
                _earliestTextMessage = EarliestOf<ChannelTextMessage>();
                _earliestImageMessage = EarliestOf<ChannelMediaMessage>();
                _earliestPinnedImageMessage = EarliestOf<ChannelPinnedMediaMessage>();
                _earliestPinnedImageRemovedMessage = EarliestOf<ChannelPinnedMediaRemovedMessage>();
                _earliestInteractiveMessage = EarliestOf<ChannelInteractiveMessage>();
                _earliestContactSharingMessage = EarliestOf<ChannelContactSharingMessage>();
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                if (!isLoadingFromRepo)
                {
                    // On a first load, models already added by live handlers are kept if their Id
                    // is not in the batch, and then everything is sorted and the collection
                    // replaced.
                    messageModels.AddRange(Messages.Where(x => !messageModels.Any(n => n.Id == x.Id)));
                    messageModels.Sort(DoCompare);
                    Messages = new ObservableCollection<MessageModel>(messageModels);
                }
                else
                {
                    // Paging inserts only Ids not yet listed, each in sorted position, without
                    // replacing the collection.
                    messageModels.Where(x => !Messages.Any(n => n.Id == x.Id)).ToList().ForEach(x => Messages.AddSorted(x, DoCompare));
                }

                // Links replies whose original was not in the list before, for example when a page
                // brings in the quoted message.
                foreach (var reply in Messages.OfType<ReplyToMessageModel>().Where(x => x.ReplyToModel == null))
                    reply.ReplyToModel = Messages.FirstOrDefault(x => x.Id == reply.ReplyToId);

                OnPropertyChanged(nameof(MessagesNotLoaded));

                if (!isLoadingFromRepo)
                {
                    // Only the first load refreshes PendingHistoryReload, may add the load button
                    // and marks the channel read.
                    PendingHistoryReload = (_channelDataView.GetById(Thread.ChannelId) as UserChannel)?.PendingHistoryReload ?? PendingHistoryReload;
                    ShowLoadEarlierMessagesIfNecessary();
                    ReadChannel();
                }

                if (!string.IsNullOrEmpty(_displayMentionsMessageId) && !isLoadingFromRepo)
                {
                    // Scrolls to the mentioned message when it made it into the list; a missing
                    // message gives -1 and no scroll.
                    var index = Messages.IndexOf(Messages.FirstOrDefault(x => x.Id == _displayMentionsMessageId));
                    if (index != -1)
                        MovetoIndexMessage?.Invoke(index);
                }
            });
        }

        /// <summary>
        /// Shows the server-history button only when the stored channel flags a pending reload and
        /// local history is exhausted.
        /// </summary>
        protected void ShowLoadEarlierMessagesIfNecessary()
        {
            if (PendingHistoryReload == 2 && !HasEarlierMessages())
                ShowRetrieveMessages();
        }

        /// <summary>
        /// Loads the next older page on a worker thread. The busy flag is set before Task.Run, so a
        /// second call made meanwhile returns a completed task at once, and finally clears it even
        /// after an error.
        /// </summary>
        private Task LoadEarlierMessagesAsync()
        {
            if (IsBusyLoadingFromRepo || !HasEarlierMessages())
                return Task.CompletedTask;

            IsBusyLoadingFromRepo = true;

            return Task.Run(() =>
            {
                try
                {
                    // Passes the earliest time seen for each kind so the data view continues each
                    // kind from where the loaded messages stop.
                    var messages = _channelMessageDataView.GetHistoryByLocalIdBeforeDate(Thread.ChannelId, _messageHistoryCount,
                        _earliestTextMessage, _earliestImageMessage, _earliestPinnedImageMessage, _earliestPinnedImageRemovedMessage,
                        _earliestContactSharingMessage, _earliestInteractiveMessage, _hideSystemMessages);

                    PopulateMessages(messages, true);

                    // Once this page exhausts local history, the load button may be added on the
                    // main thread.
                    if (!HasEarlierMessages())
                        Device.BeginInvokeOnMainThread(ShowLoadEarlierMessagesIfNecessary);
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);
                }
                finally
                {
                    IsBusyLoadingFromRepo = false;
                }
            });
        }

        /// <summary>
        /// Builds the text message straight from the event fields, with TimeSent used for both time
        /// arguments, while the other message kinds are read back from storage by Id.
        /// </summary>
        private void Handler(ChannelTextMessageReceived msg)
        {
            try
            {
                // Events for other channels are ignored.
                if (msg.ChannelId != Thread.ChannelId)
                    return;

                var textMessage = new ChannelTextMessage(msg.Id, msg.ChannelId, Thread.ServerChannelId, msg.SenderUserId, msg.Content,
                    msg.TimeSent, msg.TimeSent, msg.State.ToString(), false, msg.FormattedContent, msg.ReplyToId, msg.IsMentioned);

                AddHandlerMessage(BuildReceivedMessage(textMessage));
                ReadChannel();
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private void Handler(ChannelMediaMessageReceived msg)
        {
            if (msg.ChannelId == Thread.ChannelId)
                AddStoredMessage(msg.Id);
        }

        private void Handler(ChannelInteractiveMessageReceived msg)
        {
            if (msg.ChannelId == Thread.ChannelId)
                AddStoredMessage(msg.Id);
        }

        private void Handler(ChannelContactSharingMessageReceived msg)
        {
            if (msg.ChannelId == Thread.ChannelId)
                AddStoredMessage(msg.Id);
        }

        private void Handler(ChannelPinnedMediaRemovedMessageReceived msg)
        {
            // This event carries the message's id in MessageId, not Id.
            if (msg.ChannelId == Thread.ChannelId)
                AddStoredMessage(msg.MessageId);
        }

        /// <summary>
        /// Records visibility and marks the channel read when the page becomes visible with
        /// messages loaded.
        /// </summary>
        private void Handler(ChannelVisibilityChanged e)
        {
            _isPageVisibile = e.IsVisible;
            if (e.IsVisible && !Messages.IsNullOrEmpty())
                ReadChannel();
        }

        /// <summary>
        /// Reads a received message from storage and adds it. A message not found in storage is
        /// skipped, and errors are logged.
        /// </summary>
        private void AddStoredMessage(string messageId)
        {
            try
            {
                var message = _channelManager.GetChannelMessage(messageId);
                if (message == null)
                    return;

                AddHandlerMessage(BuildReceivedMessage(message));
                ReadChannel();
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Uses the same sender rules as PopulateMessages: a null sender gets the fixed name and
        /// the system flag, and the local user's own messages are flagged as outgoing.
        /// </summary>
        private MessageModel BuildReceivedMessage(ChannelMessage message)
        {
            return _messageController.BuildMessage(Thread, message,
                message.SenderUserId != null ? dus.GetUserHandle(Thread.NetworkId, message.SenderUserId) : "Lanveria",
                message.SenderUserId == _securityContext.UserId, message.SenderUserId == null);
        }

        #endregion
    }

    
}
