/*
 * Backs a patient profile screen for one case thread. PopulateCase loads the channel for
 * ThreadModel.ChannelId from the repository into a PatientCaseProfileModel, builds the "last
 * edited" text and works out whether the current user is a group admin. The Edit command switches
 * edit mode on; while it is on, popups edit the name and address, and a second Edit press
 * validates and saves through the channel's UpdateFields using HL7 data rebuilt from the model.
 * Cancel, and bus events for the same server channel, reload the model through PopulateCase. A
 * MessagingCenter subscription keyed by this object's ToString() receives the dialing code chosen
 * on the country code screen.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.PatientCase;
using Lanveria.Forms.Views.PatientCase.Popup;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.ElementViewModels;
using Lanveria.Mobile.Infrastructure.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;
using AsyncCommand = Lanveria.XamarinForms.Controls.Helpers.AsyncCommand;

namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// Subscribed to in the constructor for rename and channel-change events; Dispose(true)
        /// removes both subscriptions.
        /// </summary>
        private EventBus _systemEventBus;
        private readonly PatientGroupChannelManager _patientGroupChannelManager;
        protected readonly SecurityContext _securityContext;
        protected readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        protected readonly ApiClient _apiClient;
        protected readonly AppConfigRepository _appConfigRepository;
        protected readonly NetworkUserManager _networkUserManager;
        protected readonly PatientGroupChannelMemberRepository _patientGroupChannelMemberRepository;
        /// <summary>
        /// Starts as a record for the current user with no handle and admin set; GetAdmin replaces
        /// it with the matching group member, or with null if the user is not listed.
        /// </summary>
        private UserGroupMemberViewModel LocalMemberRecord;

        public string Title => "Patient Profile";

        public string _lastEdited;
        /// <summary>
        /// Either the user handle, the formatted timestamp, both joined by ", ", or an empty
        /// string; built in PopulateCase.
        /// </summary>
        public string LastEdited
        {
            get => _lastEdited;
            set
            {
                _lastEdited = value;
                OnPropertyChanged("LastEdited");
            }

        }

        private bool _isEditable;
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                _isEditable = value;
                if (PatientCaseProfileModel.IsNotNull())
                {
                    PatientCaseProfileModel.IsEdit = value;
                }
                OnPropertyChanged("IsEditable");
                OnPropertyChanged("ShowDate");
                OnPropertyChanged("ShowEmptyDate");
            }
        }

        /// <summary>
        /// True only outside edit mode when DateOfBirth is null or empty; it reads
        /// PatientCaseProfileModel directly, so the model must already be loaded, which the
        /// constructor ensures.
        /// </summary>
        public bool ShowEmptyDate
        {
            get
            {
                if (IsEditable) return false;
                if (PatientCaseProfileModel.DateOfBirth.IsNullOrEmpty()) return true;
                return false;
            }
        }

        public bool ShowDate
        {
            // Exact inverse, so in edit mode the date field is always shown, even when empty.
            get => !ShowEmptyDate;
        }


        private PatientCaseProfileModel _patientCaseProfileModel;
        /// <summary>
        /// PopulateCase writes the backing field directly, creating the model once and afterwards
        /// updating the same instance through SetChannel.
        /// </summary>
        public PatientCaseProfileModel PatientCaseProfileModel
        {
            get => _patientCaseProfileModel;
            set
            {
                _patientCaseProfileModel = value;
                OnPropertyChanged("PatientCaseProfileModel");
            }
        }

        private ThreadModel _thread;
        public ThreadModel ThreadModel
        {
            set
            {
                _thread = value;
                OnPropertyChanged("ThreadModel");
            }
            get => _thread;

        }

        /// <summary>
        /// Recomputed on every PopulateCase from the channel's member list.
        /// </summary>
        public bool IsAdmin
        {
            get => _isAdmin;
            set
            {
                _isAdmin = value;
                OnPropertyChanged("IsAdmin");
            }
        }

        /// <summary>
        /// Order matters: ThreadModel and the repositories must be set before PopulateCase, which
        /// reads ThreadModel.ChannelId and uses the member repository and user manager. Bus
        /// subscriptions follow the first load. The stopwatch only prints timings to the console.
        /// </summary>
        public PatientCaseProfileViewModel(
            EventBus systemEventBus,
            PatientGroupChannelManager patientGroupChannelManager,
            SecurityContext securityContext,
            PatientGroupChannelRepository patientGroupChannelRepository,
            NetworkUserManager networkUserManager,
            ApiClient apiClient,
            AppConfigRepository appConfigRepository,
            PatientGroupChannelMemberRepository patientGroupChannelMemberRepository,
            ThreadModel threadModel
            )
        {

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // Only registers a callback; it touches PatientCaseProfileModel when a message
            // arrives, not now, so running before the model exists is fine.
            SetupPageEvents();
            ThreadModel = threadModel;
            _systemEventBus = systemEventBus;
            _securityContext = securityContext;
            _patientGroupChannelManager = patientGroupChannelManager;
            _patientGroupChannelRepository = patientGroupChannelRepository;
            _apiClient = apiClient;
            _networkUserManager = networkUserManager;
            _patientGroupChannelMemberRepository = patientGroupChannelMemberRepository;
            LocalMemberRecord = new UserGroupMemberViewModel(_securityContext.UserId, null, true, true);
            Console.WriteLine("Time elapsedBeforePopulateCase: {0}", stopwatch.Elapsed);
            // Loads synchronously inside the constructor; an exception here, such as a missing
            // channel, propagates to whoever builds this view model.
            PopulateCase();
            Console.WriteLine("Time elapsedPostPopulateCase: {0}", stopwatch.Elapsed);
            // The Handler overload is picked by the event type argument.
            _systemEventBus.Subscribe<PatientGroupRenamed>(Handler);
            _systemEventBus.Subscribe<PatientGroupChannelChanged>(Handler);
            stopwatch.Stop();
            Console.WriteLine("Time elapsedEndConstructor: {0}", stopwatch.Elapsed);
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override Task UninitializeAsync()
        {
            return base.UninitializeAsync();
        }

        /// <summary>
        /// Static, so loads from every instance of this class are serialised, not just reloads of
        /// one screen.
        /// </summary>
        private static readonly object _loadinglock = new object();
        private bool _isAdmin;

        /// <summary>
        /// Runs from the constructor, from Cancel and from the bus handlers, always on the current
        /// repository state, so unsaved edits are replaced.
        /// </summary>
        private void PopulateCase()
        {
            lock (_loadinglock)
            {
                var channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);
                // Reusing the existing instance keeps views bound to the same model object across
                // reloads.
                if (_patientCaseProfileModel == null)
                {
                    _patientCaseProfileModel = new PatientCaseProfileModel(channel);

                }
                else
                {
                    _patientCaseProfileModel.SetChannel(channel);
                }


                // Example: with no LastUpdatedByUserId and a positive timestamp the text starts
                // with ", " followed by the date; with a user but a zero timestamp it is just the
                // handle.
                string lastEdited = string.Empty;
                if (!String.IsNullOrWhiteSpace(channel.LastUpdatedByUserId))
                {
                    // An unknown handle becomes an empty string, not null.
                    lastEdited = _networkUserManager.GetUserHandle(channel.NetworkId, channel.LastUpdatedByUserId) ?? "";
                }

                // A timestamp of zero or less adds no date.
                if (channel.LastUpdatedTimeStamp > 0)
                {
                    lastEdited = lastEdited + ", " + channel.LastUpdatedTimeStamp.EpochToDateTime().ToString("dd MMM yyyy HH:mm");
                }

                LastEdited = lastEdited;
                IsAdmin = GetAdmin(channel);
            }
        }

        /// <summary>
        /// Returns false when the channel has no ServerChannelId, when the current user is not
        /// among its members, or when the lookup throws, in which case the error is logged.
        /// </summary>
        private bool GetAdmin(PatientGroupChannel channel)
        {
            bool isAdmin = false;
            if (channel.ServerChannelId != null)
            {
                try
                {
                    // One view model per stored member, with the handle looked up in the thread's
                    // network.
                    var items = _patientGroupChannelMemberRepository.GetByServerId(channel.ServerChannelId)
                        .Select(
                            n => new UserGroupMemberViewModel(
                                n.UserId,
                                _networkUserManager.GetUserHandle(
                                    ThreadModel.NetworkId,
                                    n.UserId),
                                true,
                                n.IsAdmin))
                        .ToList();
                    _patientGroupChannelMemberRepository
                        .GetByServerId(channel.ServerChannelId)
                        .Where(n => n.UserId != _securityContext.UserId)
                        .Select(
                            n => new UserGroupMemberViewModel(
                                n.UserId,
                                _networkUserManager.GetUserHandle(
                                    ThreadModel.NetworkId,
                                    n.UserId),
                                true,
                                n.IsAdmin))
                        .ToList();
                    // Matches on the security context's user id; the admin flag comes from that
                    // member's stored IsAdmin.
                    LocalMemberRecord = items.FirstOrDefault(n => n.UserId == _securityContext.UserId);
                    if (LocalMemberRecord != null)
                    {
                        isAdmin = LocalMemberRecord.IsAdmin;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);
                }
            }

            return isAdmin;
        }

        /// <summary>
        /// The first press enters edit mode. The second press validates, saves and leaves edit
        /// mode. An invalid model stays in edit mode and nothing is saved. Edit mode ends once
        /// Save succeeds; a failed save stays in edit mode, so the changes are kept.
        /// </summary>
        private async void OnEdit()
        {
            if (IsEditable)
            {
                if (!PatientCaseProfileModel.IsValid) return;
                if (await Save())
                {
                    IsEditable = false;
                }
            }
            else
            {
                IsEditable = true;
            }
        }

        /// <summary>
        /// Reloads the model from the repository, dropping unsaved edits, and ends edit mode last
        /// so the reloaded model's IsEdit is set to false; NationalNumber is cleared before the
        /// reload.
        /// </summary>
        private void OnCancel()
        {
            PatientCaseProfileModel.NationalNumber = string.Empty;
            PopulateCase();
            IsEditable = false;
        }


        /// <summary>
        /// Outside edit mode the command completes at once without showing the popup.
        /// </summary>
        private Task EditFullName()
        {
            if (IsEditable)
            {
                // The popup receives the model's own NameModel instance.
                return PopupNavigation.Instance.PushAsync(
                    new FullNamePopup(PatientCaseProfileModel.PatientCase.NameModel, true), true);
            }
            else
            {
                return Task.CompletedTask;
            }

        }

        private Task EditAddress()
        {
            if (IsEditable)
            {
                // The popup receives the model's own AddressModel instance.
                return PopupNavigation.Instance.PushAsync(new AddressPopup(PatientCaseProfileModel.AddressModel), true);
            }
            else
                return Task.CompletedTask;
        }


        /// <summary>
        /// Each read of these expression-bodied properties creates a new command object.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand((_) => GoBack());

        public ICommand DoneCommand => new AsyncCommand((_) => GoBack());

        public ICommand EditFullNameCommand => new AsyncCommand((_) => EditFullName());

        public ICommand EditAddressCommand => new AsyncCommand((_) => EditAddress());

        /// <summary>
        /// The string parameter is ignored; OnEdit is async void, so Execute returns before a save
        /// finishes.
        /// </summary>
        public ICommand EditCommand => new Command<string>((nothing) => { OnEdit(); });

        public ICommand CancelCommand => new Command<string>((nothing) => { OnCancel(); });

        protected override void Dispose(bool disposing)
        {
            // With disposing false the bus subscriptions stay in place.
            if (!disposing)
            {
                return;
            }

            _systemEventBus.Unsubscribe<PatientGroupRenamed>(Handler);
            _systemEventBus.Unsubscribe<PatientGroupChannelChanged>(Handler);
        }

        /// <summary>
        /// Returns true only when UpdateFields reports success; a false result or any exception
        /// yields false, with the exception logged. IsBusy is set for the whole call and cleared in
        /// finally, including on the early return.
        /// </summary>
        private async Task<bool> Save()
        {
            bool result = false;
            try
            {
                IsBusy = true;
                // Reads the channel fresh from the repository, so the save builds on stored data
                // plus the model's current fields.
                var channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);
                PatientCaseHL7Data patientData = new PatientCaseHL7Data(channel.HL7Data);
                if (patientData != null)
                {
                    // Overwrites name, birth date, gender, marital status, ethnicity, language,
                    // phone, email and address lines in the stored HL7 data with the model's
                    // values.
                    patientData.UpdatePatientDetails(
                        PatientCaseProfileModel.PatientCase.NameModel.LastName,
                        PatientCaseProfileModel.PatientCase.NameModel.FirstName,
                        PatientCaseProfileModel.PatientCase.NameModel.Title,
                        PatientCaseProfileModel.DateOfBirth,
                        PatientCaseProfileModel.Gender,
                        PatientCaseProfileModel.MaritalStatus,
                        PatientCaseProfileModel.Ethnicity,
                        PatientCaseProfileModel.Language,
                        PatientCaseProfileModel.PhoneNumber,
                        PatientCaseProfileModel.Email,
                        PatientCaseProfileModel.AddressModel.AddressLine1,
                        PatientCaseProfileModel.AddressModel.AddressLine2,
                        PatientCaseProfileModel.AddressModel.AddressCity);
                }
                else//this should not happen
                {
                    throw new Exception("No HL7Data which is bad");
                }


                // Sends the channel's current name, identifiers and details together with the API
                // token and the rebuilt HL7 text to the two endpoint addresses.
                if (!await channel.UpdateFields(_apiClient,
                 "https://api.casemessaging.example/api/patients.rename",
                 "https://api.casemessaging.example/api/patients.set_detail",
                 channel.PatientName,
                 channel.PatientIdentifiers,
                 channel.PatientDetails,
                 _securityContext.ApiToken,
                 patientData.ToString()))
                {
                    return false;
                }
                result = true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                result = false;
            }
            finally
            {
                IsBusy = false;
            }
            return result;
        }

        /// <summary>
        /// The key passed to the country code screen is this object's ToString(), the same key
        /// SetupPageEvents listens on, so the chosen code comes back to this instance.
        /// </summary>
        private async Task GoCountryCodes()
        {
            await NavigationService.NavigateModallyToAsync(new CountryCodeView(this.ToString()));
        }
        public ICommand CountryCodeCommand => new AsyncCommand((_) => GoCountryCodes());

        /// <summary>
        /// Registers this object as subscriber; a null dialing code message is ignored, otherwise
        /// its DialingCode replaces the model's CountryCode.
        /// </summary>
        private void SetupPageEvents()
        {
            MessagingCenter.Subscribe<CountryCodeViewModel, Mobile.Mothership.Infrastructure.Validation.CountryDialingCode>(this, this.ToString(), async (sender, args) =>
              {
                  if (args.IsNull()) return;
                  PatientCaseProfileModel.CountryCode = args.DialingCode;
              });
        }




        // the following methods listen to the bus for 
        // renaming of detail or identifiers of the case
        // and refreshes the case parameters 

        private void Handler(PatientGroupDetailUpdated evt)
        {
            try
            {
                if (evt.ServerChannelId == ThreadModel.ServerChannelId)
                {
                    PopulateCase();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Reloads only for events about this thread's server channel; reload errors are logged and
        /// not passed back to the publisher.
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
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same filtering and error handling as the rename handler.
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
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

    }
}
