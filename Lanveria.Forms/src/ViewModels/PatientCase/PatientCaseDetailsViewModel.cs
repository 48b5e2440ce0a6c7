/*
 * Backs the patient case details screen. The constructor loads the case's last-edited text, admin
 * status, flag state and button list from the injected repositories and the security context. It
 * then keeps them current through event bus subscriptions, a static timer event and a
 * MessagingCenter subscription, all of which Dispose detaches. User actions arrive as commands:
 * edit/done/cancel toggles edit mode and saves through the channel's UpdateFields, flag toggles
 * priority optimistically and rolls back on failure, and the section buttons navigate modally to
 * sub-views. Checklists are fetched, chosen in a selector view, then issued or opened and shown
 * with the JWT the server returns.
 */
using System;

using Rg.Plugins.Popup.Extensions;
using Sentry;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Forms.Views.PatientCase;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.ElementViewModels;
using Lanveria.Mobile.Infrastructure.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Checklists;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor assigns these services once and they stay fixed for the view model's
        /// lifetime.
        /// </summary>
        protected readonly SecurityContext _securityContext;
        /// <summary>
        /// Kept so Dispose can unsubscribe from the same bus instance the constructor subscribed
        /// to.
        /// </summary>
        EventBus _systemEventBus = null;
        readonly PatientGroupChannelManager _patientGroupChannelManager;
        protected readonly ChecklistManager _checklistManager;
        protected readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        protected readonly ApiClient _apiClient;
        protected readonly AppConfigRepository _appConfigRepository;
        protected readonly NetworkUserManager _networkUserManager;
        protected readonly PatientGroupChannelMemberRepository _patientGroupChannelMemberRepository;

        /// <summary>
        /// Starts as a placeholder for the current user with admin set true; GetAdmin replaces it
        /// with the repository record, or null if the user is not a member.
        /// </summary>
        private UserGroupMemberViewModel LocalMemberRecord;
        /// <summary>
        /// Guards PopulateCase against re-entry; while a populate is running, a nested call returns
        /// without doing anything.
        /// </summary>
        private bool loadingFromRepository = false;

        private static readonly object _loadinglock = new object();

        IList<PatientCaseChecklistButtonModel> _buttonList;
        /// <summary>
        /// Set once by PopulateButtons; the list holds command objects captured at that moment.
        /// </summary>
        public IList<PatientCaseChecklistButtonModel> ButtonList
        {
            get
            {
                return _buttonList;
            }
            set
            {
                _buttonList = value;
                OnPropertyChanged("ButtonList");
            }
        }

        bool _isAndroid;
        /// <summary>
        /// Set in the constructor from Device.RuntimePlatform; every platform other than iOS, UWP
        /// included, ends up with this true.
        /// </summary>
        public bool IsAndroid
        {
            get { return _isAndroid; }
            set
            {
                _isAndroid = value;
                OnPropertyChanged("IsAndroid");
            }
        }

        bool _isiOS;
        /// <summary>
        /// Mutually exclusive with IsAndroid; only one of the two is set true by the constructor.
        /// </summary>
        public bool IsiIOS
        {
            get { return _isiOS; }
            set
            {
                _isiOS = value;
                OnPropertyChanged("IsiIOS");
            }
        }

        public string _lastEdited;

        /// <summary>
        /// Built by PopulateCase as the last editor's handle followed by ", " and the formatted
        /// update time; either part may be missing.
        /// </summary>
        public string LastEdited
        {
            get { return _lastEdited; }
            set
            {
                _lastEdited = value;
                OnPropertyChanged("LastEdited");
            }
        }

        string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        bool _flagged;
        /// <summary>
        /// Mirrors whether the channel's priority flag is High; SetFlag changes it before the
        /// server confirms.
        /// </summary>
        public bool Flagged
        {
            get { return _flagged; }
            set
            {
                _flagged = value;
                OnPropertyChanged("Flagged");
            }
        }

        bool _isEditable;
        /// <summary>
        /// Pushes the mode into PatientCase.IsEdit when a case is loaded, and also raises
        /// ShowCancelButton because that property is derived from this one.
        /// </summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                if (PatientCase.IsNotNull())
                {
                    PatientCase.IsEdit = value;
                }

                OnPropertyChanged("IsEditable");
                OnPropertyChanged("ShowCancelButton");
            }
        }

        bool _isAdmin;
        /// <summary>
        /// Filled from GetAdmin during PopulateCase, so it is refreshed whenever the case is
        /// repopulated.
        /// </summary>
        public bool IsAdmin
        {
            get { return _isAdmin; }
            set
            {
                _isAdmin = value;
                OnPropertyChanged("IsAdmin");
            }
        }

        /// <summary>
        /// Derived purely from IsEditable; it has no backing field and is re-announced by the
        /// IsEditable setter.
        /// </summary>
        public bool ShowCancelButton
        {
            get
            {
                if (IsEditable == true)
                {
                    return true;
                }

                return false;
            }
        }

        PatientCaseModel _patientCase;
        public PatientCaseModel PatientCase
        {
            get { return _patientCase; }
            set
            {
                _patientCase = value;
                OnPropertyChanged("PatientCase");
            }
        }

        bool _showInfoText;
        /// <summary>
        /// The setter stores false while editing no matter what value is passed, so the info text
        /// cannot appear in edit mode; leaving edit mode does not restore it until a new value is
        /// set.
        /// </summary>
        public bool ShowInfoText
        {
            get { return _showInfoText; }
            set
            {
                if (IsEditable == true)
                {
                    _showInfoText = false;
                }
                else
                {
                    _showInfoText = value;
                }

                OnPropertyChanged("ShowInfoText");
            }
        }

        ThreadModel _thread;
        /// <summary>
        /// Holds the ids that drive most lookups here: NetworkId for feature flags and handles,
        /// ChannelId for the repository, ServerChannelId for event filtering and checklist calls.
        /// </summary>
        public ThreadModel ThreadModel
        {
            get { return _thread; }
            set
            {
                _thread = value;
                OnPropertyChanged("ThreadModel");
            }
        }

        /// <summary>
        /// The assignment order matters: ThreadModel and PatientCase must be set before
        /// PopulateCase, CanDisplayChecklists and CanDisplayFunder run, because those read
        /// ThreadModel.NetworkId and PatientCase.PatientGroupChannel.
        /// </summary>
        public PatientCaseDetailsViewModel(EventBus systemEventBus, PatientGroupChannelManager patientGroupChannelManager,
            SecurityContext securityContext, PatientGroupChannelRepository patientGroupChannelRepository,
            NetworkUserManager networkUserManager, ApiClient apiClient, AppConfigRepository appConfigRepository,
            PatientGroupChannelMemberRepository patientGroupChannelMemberRepository, ThreadModel threadModel,
            PatientCaseModel patientCaseModel, ChecklistManager checklistManager) : base(systemEventBus)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.IsiIOS = true;
            }
            else
            {
                this.IsAndroid = true;
            }

            // Times construction only for the console line written near the end.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            ThreadModel = threadModel;
            _systemEventBus = systemEventBus;
            _securityContext = securityContext;
            _patientGroupChannelManager = patientGroupChannelManager;
            _patientGroupChannelRepository = patientGroupChannelRepository;
            _apiClient = apiClient;
            _networkUserManager = networkUserManager;
            _patientGroupChannelMemberRepository = patientGroupChannelMemberRepository;
            _checklistManager = checklistManager;

            // Placeholder member record with a null handle, used until GetAdmin finds the real
            // one.
            LocalMemberRecord = new UserGroupMemberViewModel(_securityContext.UserId, null, true, true);
            PatientCase = patientCaseModel;

            PopulateCase();
            // PopulateCase does not set the flag, so it is read directly from the channel's
            // priority here.
            Flagged = PatientCase.PatientGroupChannel.Flag == PatientCasePriorityFlags.High;
            SetTitle();
            // Must follow ThreadModel assignment because the feature checks look up the network by
            // ThreadModel.NetworkId.
            PopulateButtons();

            // All three event types are routed to the Handler overloads below, which refresh only
            // when the event's ServerChannelId matches this thread.
            _systemEventBus.Subscribe<PatientGroupRenamed>(Handler);
            _systemEventBus.Subscribe<PatientCaseFlagged>(Handler);
            _systemEventBus.Subscribe<PatientGroupChannelChanged>(Handler);

            // TimerService raises this as a static event; the subscription keeps this instance
            // referenced until Dispose removes it.
            TimerService.TimerPollEvent += TimerService_TimerPollEvent;

            stopwatch.Stop();
            System.Console.WriteLine("Time elapsedEndConstructor: {0}", stopwatch.Elapsed);

            // Registers the MessagingCenter checklist selection handler; Dispose unsubscribes it
            // using the same sender type, argument type and message key.
            SetupPageEvents();
        }

        /// <summary>
        /// Adds nothing beyond the base initialization.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        /// <summary>
        /// Builds the fixed buttons (events, profile, next of kin) in that order, then appends
        /// Funder and Checklists only when the network's preview features enable them.
        /// </summary>
        private void PopulateButtons()
        {
            List<PatientCaseChecklistButtonModel> buttons = new List<PatientCaseChecklistButtonModel>();

            buttons.Add(new PatientCaseChecklistButtonModel()
            {
                ButtonText = "Case Events",
                ButtonIcon = "\uf14d",
                ItemCommand = PatientCaseEventsCommand
            });

            buttons.Add(new PatientCaseChecklistButtonModel()
            {
                ButtonText = "Patient Profile",
                ButtonIcon = "\uf004",
                ItemCommand = PatientProfileCommand
            });

            buttons.Add(new PatientCaseChecklistButtonModel()
            {
                ButtonText = "Patient Next of Kin",
                ButtonIcon = "\uf010",
                ItemCommand = NextOfKinCommand
            });

            //Check : If the network is configured for Funder 

            if (CanDisplayFunder() == true)
            {
                // Only appended when CanDisplayFunder is true; placed before Checklists, so with
                // both enabled the list has five buttons.
                buttons.Add(new PatientCaseChecklistButtonModel()
                {
                    ButtonText = "Funder",
                    ButtonIcon = "\uf178",
                    ItemCommand = FunderCommand
                });
            }

            if (CanDisplayChecklists() == true)
            {
                buttons.Add(new PatientCaseChecklistButtonModel()
                {
                    ButtonText = "Checklists",
                    ButtonIcon = "\uf755",
                    ItemCommand = RequestChecklistCommand
                });
            }

            // Replacing the whole list raises one ButtonList change instead of notifying per item.
            ButtonList = buttons;
        }

        public bool CanDisplayChecklists()
        {
            // FirstOrDefault returns null when the user has no network matching
            // ThreadModel.NetworkId; the null-conditional chain plus ?? false turns that, or a
            // null PreviewFeatures, into false.
            return _securityContext.Networks
                .FirstOrDefault(x => x.NetworkId == ThreadModel.NetworkId)
                ?.PreviewFeatures?.Contains("pkg_checklists") ?? false;
        }

        /// <summary>
        /// Same lookup as CanDisplayChecklists, but tests for the funder feature key.
        /// </summary>
        public bool CanDisplayFunder()
        {
            return _securityContext.Networks
                .FirstOrDefault(x => x.NetworkId == ThreadModel.NetworkId)
                ?.PreviewFeatures?.Contains("ptcard_funder") ?? false;
        }

        /// <summary>
        /// On each timer poll, copies the app poll state into ShowInfoText, which the setter still
        /// forces to false while editing.
        /// </summary>
        private void TimerService_TimerPollEvent()
        {
            ShowInfoText = TimerService.AppPoll;
        }

        /// <summary>
        /// Recomputes LastEdited and IsAdmin from PatientCase.PatientGroupChannel; it does not
        /// touch Title, Flagged or the case's editable fields.
        /// </summary>
        private void PopulateCase()
        {
            if (loadingFromRepository == false)
            {
                loadingFromRepository = true;

                try
                {

                    // Example: with a user id whose handle resolves to "jdoe" and a positive
                    // timestamp, the result is "jdoe, " followed by the time in "dd MMM yyyy
                    // HH:mm"; with no user id it starts with ", ".
                    string lastEdited = string.Empty;
                    if (string.IsNullOrWhiteSpace(PatientCase.PatientGroupChannel.LastUpdatedByUserId) == false)
                    {
                        // A null handle becomes an empty string so the concatenation below never
                        // yields a "null" prefix.
                        lastEdited = _networkUserManager.GetUserHandle(PatientCase.PatientGroupChannel.NetworkId, PatientCase.PatientGroupChannel.LastUpdatedByUserId) ?? "";
                    }

                    // A timestamp of zero or less is treated as "never updated" and adds nothing.
                    if (PatientCase.PatientGroupChannel.LastUpdatedTimeStamp > 0)
                    {
                        // EpochToDateTime turns the stored epoch value into a DateTime before
                        // formatting.
                        lastEdited += ", " + PatientCase.PatientGroupChannel.LastUpdatedTimeStamp.EpochToDateTime().ToString("dd MMM yyyy HH:mm");
                    }

                    LastEdited = lastEdited;
                    IsAdmin = GetAdmin(PatientCase.PatientGroupChannel);
                }
                catch (Exception e)
                {
                    // Failures are logged and reported to Sentry, and the flag below is still
                    // cleared so later populates are not blocked.
                    LogManager.Error(e.Message, e);
                    SentrySdk.CaptureException(e);
                }
                loadingFromRepository = false;
            }
        }

        /// <summary>
        /// Returns true only when the channel has a server id, the current user is among its
        /// members and that member record has IsAdmin set; every other case, including a repository
        /// exception, yields false.
        /// </summary>
        bool GetAdmin(PatientGroupChannel channel)
        {
            bool admin = false;
            if (channel.ServerChannelId != null)
            {
                try
                {
                    // Builds a member view model for each stored member, resolving each handle
                    // against ThreadModel.NetworkId.
                    List<UserGroupMemberViewModel> participantList = _patientGroupChannelMemberRepository.GetByServerId(channel.ServerChannelId).Select(n => new UserGroupMemberViewModel(n.UserId, _networkUserManager.GetUserHandle(ThreadModel.NetworkId, n.UserId), true, n.IsAdmin)).ToList();

                    //Now we want to filter the list to only have one I (me) instance of the local user model (most fast way of doing this)

                    List<UserGroupMemberViewModel> userList = _patientGroupChannelMemberRepository.GetByServerId(channel.ServerChannelId).Where(n => n.UserId != _securityContext.UserId).Select(n => new UserGroupMemberViewModel(n.UserId, _networkUserManager.GetUserHandle(ThreadModel.NetworkId, n.UserId), true, n.IsAdmin)).ToList();

                    // Replaces LocalMemberRecord with the current user's entry, or null if the
                    // user is not listed.
                    LocalMemberRecord = participantList.FirstOrDefault(n => n.UserId == _securityContext.UserId);

                    if (LocalMemberRecord != null)
                    {
                        admin = LocalMemberRecord.IsAdmin;
                    }
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                }
            }

            return admin;
        }

        /// <summary>
        /// Every sub-view navigation goes through this method, passing true as the second argument.
        /// </summary>
        async Task GoToSubCaseDetailsView(Page page)
        {
            await NavigationService.NavigateModallyBetweenCaseAndThreadAsync(page, true);
        }

        /// <summary>
        /// Toggles edit mode: entering edit mode needs no checks, but leaving it requires
        /// PatientCase to be valid and Save to succeed, otherwise the view stays editable.
        /// </summary>
        private async void OnEditOrDone()
        {
            if (IsEditable == true) //In Edit Mode
            {
                //Check fields are valid

                if (PatientCase.IsValid == false)
                {
                    // An invalid case keeps the view in edit mode without calling the server.
                    return;
                }

                // A failed save also leaves edit mode on, so the user's changes stay on screen for
                // another attempt.
                if (await Save() == false)
                {
                    return;
                }

                //End If field is valid

                IsEditable = false;
            }
            else
            {
                IsEditable = true;
            }

            // Re-announces ShowInfoText so the bound view re-reads it after the mode change.
            OnPropertyChanged("ShowInfoText");
        }

        /// <summary>
        /// Repopulates the display values before leaving edit mode; PatientCase itself is not
        /// reloaded here.
        /// </summary>
        private void OnCancel()
        {
            PopulateCase();

            IsEditable = false;
        }

        private void SetTitle()
        {
            Title = "Case Details";
        }
        /// <summary>
        /// Shows "Loading..." as the title during modal navigation to the chat view, then restores
        /// it with SetTitle once the navigation task completes.
        /// </summary>
        private async void ViewPatientThread()
        {
            // The setter stores false unconditionally here, hiding the info text before leaving
            // the page.
            ShowInfoText = false;
            Title = "Loading...";
            await GoToSubCaseDetailsView(new ChatView(ThreadModel, true));
            SetTitle();
        }

        /// <summary>
        /// Detaches every subscription the constructor and SetupPageEvents made; these
        /// subscriptions keep the instance reachable until they are removed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            TimerService.TimerPollEvent -= TimerService_TimerPollEvent;

            _systemEventBus.Unsubscribe<PatientCaseFlagged>(Handler);
            _systemEventBus.Unsubscribe<PatientGroupRenamed>(Handler);
            _systemEventBus.Unsubscribe<PatientGroupChannelChanged>(Handler);

            // Must match the sender type, argument type and message key used in SetupPageEvents,
            // or the subscription stays registered.
            MessagingCenter.Unsubscribe<ChecklistsSelectorExpanderViewModel, ChecklistSelectorModel>(this, "selectedchecklist");
        }

        /// <summary>
        /// Flips Flagged at once for immediate feedback, then sends the new priority to the server;
        /// on a false result or an exception the flip is undone, so Flagged ends matching the last
        /// confirmed state.
        /// </summary>
        private async Task SetFlag()
        {
            Flagged = !Flagged;

            try
            {
                IsBusy = true;
                // The new priority is derived from the already-flipped value: a case that was High
                // becomes Normal and the reverse.
                PatientCasePriorityFlags priorityFlag = PatientCasePriorityFlags.Normal;

                if (Flagged == true)
                {
                    priorityFlag = PatientCasePriorityFlags.High;
                }
                else
                {
                    priorityFlag = PatientCasePriorityFlags.Normal;
                }

                // The channel is read fresh from the repository by ThreadModel.ChannelId rather
                // than taken from PatientCase.
                PatientGroupChannel channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);

                var apiEndpoint = "https://api.carenet.example/api/patients.flag_case_priority";

                // SubmitFlagChange sends the change using the API client and the user's API token;
                // only on success is the local repository updated.
                if (await channel.SubmitFlagChange(_apiClient, apiEndpoint, _securityContext.ApiToken, priorityFlag) == true)
                {
                    _patientGroupChannelRepository.UpdateFlag(channel);
                }
                else
                {
                    Flagged = !Flagged;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Any exception during the request or the repository update undoes the optimistic
                // toggle.
                Flagged = !Flagged;
            }
            finally
            {
                // Cleared on every path so the busy indicator never sticks.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sends the edited name, identifier, summary and the channel's HL7 data through the
        /// channel's UpdateFields; it returns true only when that call reports success, and false
        /// on failure or any exception.
        /// </summary>
        private async Task<bool> Save()
        {
            bool result = false;

            try
            {
                IsBusy = true;

                // Loaded by ThreadModel.ChannelId, the same channel lookup SetFlag uses.
                PatientGroupChannel channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);
                // The channel's stored HL7 data is wrapped and later serialized back with
                // ToString, so it is resent along with the edited fields.
                PatientCaseHL7Data hl7Data = new PatientCaseHL7Data(channel.HL7Data);

                if (hl7Data == null)
                {
                    hl7Data = new PatientCaseHL7Data();
                }

                string summary = PatientCase.CaseSummary;
                // On UWP, carriage returns are turned into line feeds; "a\r\nb" becomes "a\n\nb".
                if (Device.RuntimePlatform == Device.UWP)
                {
                    if (!string.IsNullOrEmpty(summary))
                    {
                        summary = summary.Replace("\r", "\n");
                    }
                }

                var apiPatientsRename = "https://api.carenet.example/api/patients.rename";

                var apiPatientsSetDetail = "https://api.carenet.example/api/patients.set_detail";


                // UpdateFields takes both the rename and set-detail endpoints along with the
                // edited values.
                if (await channel.UpdateFields(
                    _apiClient, 
                    apiPatientsRename, 
                    apiPatientsSetDetail,
                    PatientCase.CaseName,
                    PatientCase.PatientIdentifier,
                    summary,
                    _securityContext.ApiToken,
                    hl7Data.ToString()) == false)
                {
                    // Returning here still runs the finally block, so IsBusy is cleared.
                    return false;
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                result = false;
            }
            finally
            {
                IsBusy = false;
            }

            return result;
        }

        //COMMANDS
        public ICommand BackCommand {
            // Each read of a command property builds a new command instance.
            get { return new Lanveria.XamarinForms.Controls.Helpers.AsyncCommand(_ => GoBack()); }
        }

        public ICommand ViewPatientThreadCommand
        {
            // The string parameter is ignored; the command always opens the thread's chat view.
            get { return new Command<string>((nothing) => ViewPatientThread()); }
        }

        public ICommand PatientProfileCommand
        {
            get
            {
                // Sets IsBusy for the whole modal navigation and clears it in finally even if
                // navigation throws.
                return new Command<string>(async (nothing) =>
                {
                    try
                    {
                        IsBusy = true;

                        await GoToSubCaseDetailsView(new PatientCaseProfileView(ThreadModel));
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Same busy-wrapped navigation pattern as the profile command, opening the case events
        /// view.
        /// </summary>
        public ICommand PatientCaseEventsCommand
        {
            get
            {
                return new Command<string>(async (nothing) =>
                {
                    try
                    {
                        IsBusy = true;

                        await GoToSubCaseDetailsView(new PatientCaseEventsView(ThreadModel));
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Same pattern, opening the next-of-kin view for this thread.
        /// </summary>
        public ICommand NextOfKinCommand
        {
            get
            {
                return new Command<string>(async (nothing) =>
                {
                    try
                    {
                        IsBusy = true;

                        await GoToSubCaseDetailsView(new PatientCaseNextOfKinView(ThreadModel));
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Only reachable from the button list when CanDisplayFunder was true at construction.
        /// </summary>
        public ICommand FunderCommand
        {
            get
            {
                return new Command<string>(async (nothing) =>
                {
                    try
                    {
                        IsBusy = true;

                        await GoToSubCaseDetailsView(new PatientCaseFunderView(ThreadModel));
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Fetches available and issued checklists for this thread's channel, then opens a selector
        /// view whose callback issues or opens the chosen checklist.
        /// </summary>
        public ICommand RequestChecklistCommand
        {
            get
            {
                return new Command<object>(async (nothing) =>
                {
                    try
                    {
                        IsBusy = true;
                        // The busy title shows while the list request is pending and is cleared in
                        // the outer finally.
                        IsBusyTitle = "Requesting checklists for Patient";
                        (List<ChecklistDataItem> available, List<ChecklistDataItem> issued) checklists =
                            await _checklistManager.GetChecklistList(this.ThreadModel.NetworkId, this.ThreadModel.ServerChannelId);

                        // Both lists being null is treated as a retrieval failure and reported to
                        // the user.
                        if ((checklists.available == null) && (checklists.issued == null))
                        {
                            await ShowMessage("Failed", "Could not retrieve a list of checklists, please check connectivity and try again later");
                            return;
                        }

                        // An empty available list means nothing can be issued, so the selector is
                        // not opened.
                        if (checklists.available.Count == 0)
                        {
                            await ShowMessage("Failed", "There are no checklists configured for this Carespace, please contact your administrator and try again later");
                            return;
                        }

                        var availablechecklistsModel =
                            checklists.available.ConvertAll<ChecklistSelectorModel>(x => new ChecklistSelectorModel(x)).ToList();

                        // The issued list may be null; the null-conditional passes null through to
                        // the selector view.
                        var issuedchecklistsModel =
                            checklists.issued?.ConvertAll<ChecklistSelectorModel>(x => new ChecklistSelectorModel(x)).ToList();

                        // The outer finally clears IsBusy once this navigation call completes; the
                        // callback sets and clears its own busy state when a selection arrives.
                        await NavigationService.NavigateModallyToAsync(new ChecklistsSelectorExpanderView(availablechecklistsModel, issuedchecklistsModel, async (args) =>
                        {
                            // A null selection does nothing, so the page stays as it is.
                            if (args != null)
                            {
                                try
                                {
                                    IsBusy = true;
                                    IsBusyTitle = "Issuing requested checklist";
                                    // Built from the selection; for a new checklist its issued id
                                    // is filled in after the server responds.
                                    ChecklistDataItem checklistModel = new ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS);
                                    // Only "new", "open" and "completed" are handled; any other
                                    // status falls through with no request and no navigation.
                                    switch (args.Status)
                                    {
                                        case "new":
                                            //Issue New Checklist
                                            (bool success, ChecklistIssueResponseMessage message) issuedResult = await _checklistManager.IssueChecklist(ThreadModel.NetworkId, ThreadModel.ServerChannelId, new ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));
                                            if (issuedResult.success == false)
                                            {
                                                await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                                return;
                                            }

                                            // Copies the server's issued id onto the model so the
                                            // display view refers to the newly issued instance.
                                            checklistModel.IssuedChecklistId = issuedResult.message.Content.IssuedChecklistId;

                                            //All Good, so now we want to navigate to the checklist view and get out of here.
                                            await NavigationService.NavigateModallyToAsync(new ChecklistDisplayView(ThreadModel, checklistModel, issuedResult.message.Content.ChecklistJWT), true);
                                            break;
                                        case "open":
                                            //We have an active checklist here so load it and allow the user to edit
                                            (bool success, ChecklistOpenIssuedChecklistResponseMessage message) openResult = await _checklistManager.OpenIssuedChecklist(ThreadModel.NetworkId, ThreadModel.ServerChannelId, new ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));
                                            if (openResult.success == false)
                                            {
                                                await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                                return;
                                            }
                                            // Opens the display view with the JWT returned for the
                                            // already issued checklist.
                                            await NavigationService.NavigateModallyToAsync(new ChecklistDisplayView(ThreadModel, checklistModel, openResult.message.Content.ChecklistJWT), true);
                                            break;
                                        // Completed checklists use the same open call as open
                                        // ones; the display view receives the returned JWT.
                                        case "completed":
                                            //We have an already completed checklist here so load it
                                            (bool success, ChecklistOpenIssuedChecklistResponseMessage message) openResult2 = await _checklistManager.OpenIssuedChecklist(ThreadModel.NetworkId, ThreadModel.ServerChannelId, new ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));
                                            if (openResult2.success == false)
                                            {
                                                await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                                return;
                                            }
                                            await NavigationService.NavigateModallyToAsync(new ChecklistDisplayView(ThreadModel, checklistModel, openResult2.message.Content.ChecklistJWT), true);
                                            break;
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Errors are only logged here; the finally below still resets
                                    // the busy state.
                                    LogManager.Error("Error in handling button press", e);
                                }
                                finally
                                {
                                    IsBusyTitle = string.Empty;
                                    IsBusy = false;
                                }
                            }
                        })
                        , true);
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message, e);
                    }
                    finally
                    {
                        // Runs after NavigateModallyToAsync returns, and also after the early
                        // returns above.
                        IsBusyTitle = string.Empty;
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// The parameter is ignored; each execution toggles between edit and done.
        /// </summary>
        public ICommand EditCommand
        {
            get { return new Command<string>((nothing) => this.OnEditOrDone()); }
        }

        /// <summary>
        /// Runs SetFlag through the async command wrapper so the task is awaited rather than fired
        /// and forgotten.
        /// </summary>
        public ICommand FlagCommand
        {
            get { return new Lanveria.XamarinForms.Controls.Helpers.AsyncCommand(_ => SetFlag()); }
        }


        /// <summary>
        /// Leaves edit mode after repopulating the display values.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return new Command<string>((nothing) => this.OnCancel()); }
        }

        /// <summary>
        /// Gets or sets the selected button item.
        /// </summary>
        /// <value>Setting a button executes its ItemCommand</value>
        public PatientCaseChecklistButtonModel SelectedButtonItem
        {
            // Always null, so after the setter raises its change the bound list reads back no
            // selection and the same button can be picked again.
            get { return null; }
            set
            {
                // A null value is ignored; otherwise the button's command runs with a null
                // parameter.
                if (value.IsNotNull())
                {
                    value.ItemCommand.Execute(null);
                }

                OnPropertyChanged("SelectedButtonItem");
            }
        }

        /// <summary>
        /// Listens for checklist selections sent through MessagingCenter under "selectedchecklist"
        /// and handles them with the same issue-or-open logic as the selector callback in
        /// RequestChecklistCommand.
        /// </summary>
        private void SetupPageEvents()
        {
            MessagingCenter.Subscribe<ChecklistsSelectorExpanderViewModel, ChecklistSelectorModel>(this, "selectedchecklist",
                async (sender, args) =>
                {
                    if (args != null)
                    {
                        try
                        {
                            IsBusy = true;
                            IsBusyTitle = "Issuing requested checklist";
                            ChecklistDataItem checklistModel = new Mobile.Mothership.Domain.Checklists.ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS);
                            // Same status handling as the callback: "new" issues then opens the
                            // display view, "open" and "completed" reopen an issued checklist, and
                            // other values do nothing.
                            switch (args.Status)
                            {
                                case "new":
                                    //Issue New Checklist
                                    (bool success, Mobile.Mothership.Domain.Checklists.ChecklistIssueResponseMessage message) issuedResult = await _checklistManager.IssueChecklist(ThreadModel.NetworkId, ThreadModel.ServerChannelId, new Mobile.Mothership.Domain.Checklists.ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));
                                    if (issuedResult.success == false)
                                    {
                                        await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                        return;
                                    }

                                    // The newly issued id from the response replaces the one from
                                    // the selection before navigation.
                                    checklistModel.IssuedChecklistId = issuedResult.message.Content.IssuedChecklistId;

                                    //All Good, so now we want to navigate to the checklist view and get out of here.
                                    await NavigationService.NavigateModallyToAsync(new ChecklistDisplayView(ThreadModel, checklistModel, issuedResult.message.Content.ChecklistJWT), true);
                                    break;
                                case "open":
                                    //We have an active checklist here so load it and allow the user to edit
                                    (bool success, Mobile.Mothership.Domain.Checklists.ChecklistOpenIssuedChecklistResponseMessage message) openResult = await _checklistManager.OpenIssuedChecklist(ThreadModel.NetworkId, ThreadModel.ServerChannelId, new Mobile.Mothership.Domain.Checklists.ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));
                                    if (openResult.success == false)
                                    {
                                        await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                        return;
                                    }
                                    await NavigationService.NavigateModallyToAsync(new ChecklistDisplayView(ThreadModel, checklistModel, openResult.message.Content.ChecklistJWT), true);
                                    break;
                                case "completed":
                                    //We have an already completed checklist here so load it
                                    (bool success, Mobile.Mothership.Domain.Checklists.ChecklistOpenIssuedChecklistResponseMessage message) openResult2 = await _checklistManager.OpenIssuedChecklist(ThreadModel.NetworkId, ThreadModel.ServerChannelId, new Mobile.Mothership.Domain.Checklists.ChecklistDataItem(args.ChecklistId, args.Name, args.Description, args.Status, args.IssuedChecklistId, args.CreateTS));
                                    if (openResult2.success == false)
                                    {
                                        await ShowMessage("Failed", "Could not issue checklist into channel, please check connectivity and try again later");
                                        return;
                                    }
                                    await NavigationService.NavigateModallyToAsync(new ChecklistDisplayView(ThreadModel, checklistModel, openResult2.message.Content.ChecklistJWT), true);
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            // Failures are logged only; no message is shown to the user in this
                            // path.
                            LogManager.Error("Error in handling button press", e);
                        }
                        finally
                        {
                            IsBusyTitle = string.Empty;
                            IsBusy = false;
                        }
                    }
                });
        }

        /// <summary>
        /// Ignores flag events for other channels; for this one it repopulates, then sets Flagged
        /// by comparing the event's string flag to the name of the High value.
        /// </summary>
        private void Handler(PatientCaseFlagged evt)
        {
            try
            {
                if (evt.ServerChannelId == ThreadModel.ServerChannelId)
                {
                    PopulateCase();
                    // The comparison is exact, so any priority string other than "High" clears
                    // Flagged.
                    Flagged = evt.PriorityFlag == PatientCasePriorityFlags.High.ToString();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Refreshes the display values when the detail-updated event is for this thread's channel.
        /// </summary>
        private void Handler(PatientGroupDetailUpdated evt)
        {
            try
            {
                if (evt.ServerChannelId == ThreadModel.ServerChannelId)
                {
                    PopulateCase();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Repopulates on rename of this channel; Title is fixed and is not changed by this
        /// handler.
        /// </summary>
        private void Handler(PatientGroupRenamed evt)
        {
            try
            {
                if (evt.ServerChannelId == ThreadModel.ServerChannelId)
                {
                    PopulateCase();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Any change event for this channel triggers PopulateCase, which refreshes LastEdited and
        /// IsAdmin.
        /// </summary>
        private void Handler(PatientGroupChannelChanged evt)
        {
            try
            {
                if (evt.ServerChannelId == ThreadModel.ServerChannelId)
                {
                    PopulateCase();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
