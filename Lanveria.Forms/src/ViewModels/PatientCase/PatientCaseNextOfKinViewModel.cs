/*
 * Shows and edits the next of kin of one patient case, kept as HL7 text on the locally stored
 * channel. PopulateCase fills a single model instance from the repository, along with the
 * last-edited line and the user's admin flag. The constructor runs it first and then subscribes to
 * two bus events, which repeat it for the same server channel unless an edit is in progress. Edit
 * toggles edit mode, and the popups change the model only while that mode is on. The second Edit
 * press validates the model, writes it into a fresh parse of the channel's HL7 data and sends it
 * to the server; Cancel reloads from the repository.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Views.PatientCase.Popup;
using Lanveria.Mobile.Infrastructure.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Xamarin.Forms;
using AsyncCommand = Lanveria.XamarinForms.Controls.Helpers.AsyncCommand;

namespace Lanveria.Forms.ViewModels.PatientCase
{
    /// <summary>
    /// Next of kin of one case thread, read from the case's HL7 data. A case admin may edit it:
    /// the second press of Edit writes the next of kin into the HL7 data and sends it to the
    /// server. The screen reloads when the bus reports a change to the same server channel.
    /// </summary>
    public class PatientCaseNextOfKinViewModel : BaseViewModel
    {
        private readonly EventBus _systemEventBus;
        private readonly SecurityContext _securityContext;
        private readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        private readonly PatientGroupChannelMemberRepository _patientGroupChannelMemberRepository;
        private readonly NetworkUserManager _networkUserManager;
        private readonly ApiClient _apiClient;

        /// <summary>
        /// Static, so every instance of this view model shares one lock. The constructor's load and
        /// reloads from bus handlers never run PopulateCase at the same time.
        /// </summary>
        private static readonly object _loadinglock = new object();

        private string _lastEdited;
        private bool _isEditable;
        private bool _isAdmin;
        private PatientCaseNextOfKinModel _patientCaseNextOfKinModel;

        public PatientCaseNextOfKinViewModel(
            EventBus systemEventBus,
            SecurityContext securityContext,
            PatientGroupChannelRepository patientGroupChannelRepository,
            PatientGroupChannelMemberRepository patientGroupChannelMemberRepository,
            NetworkUserManager networkUserManager,
            ApiClient apiClient,
            ThreadModel threadModel)
        {
            ThreadModel = threadModel;
            _systemEventBus = systemEventBus;
            _securityContext = securityContext;
            _patientGroupChannelRepository = patientGroupChannelRepository;
            _patientGroupChannelMemberRepository = patientGroupChannelMemberRepository;
            _networkUserManager = networkUserManager;
            _apiClient = apiClient;

            // Loading before subscribing gives the screen its data before any bus event can
            // trigger a reload.
            PopulateCase();

            _systemEventBus.Subscribe<PatientGroupDetailUpdated>(Handler);
            _systemEventBus.Subscribe<PatientGroupChannelChanged>(Handler);
        }

        public string Title => "Next of Kin";

        public ThreadModel ThreadModel { get; }

        public string LastEdited
        {
            get => _lastEdited;
            set
            {
                _lastEdited = value;
                OnPropertyChanged(nameof(LastEdited));
            }
        }

        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                _isEditable = value;
                // The model's IsEdit flag is kept equal to IsEditable. The null check covers a set
                // made before PopulateCase has created the model.
                if (PatientCaseNextOfKinModel.IsNotNull())
                {
                    PatientCaseNextOfKinModel.IsEdit = value;
                }
                OnPropertyChanged(nameof(IsEditable));
            }
        }

        public bool IsAdmin
        {
            get => _isAdmin;
            set
            {
                _isAdmin = value;
                OnPropertyChanged(nameof(IsAdmin));
            }
        }

        public PatientCaseNextOfKinModel PatientCaseNextOfKinModel
        {
            get => _patientCaseNextOfKinModel;
            set
            {
                _patientCaseNextOfKinModel = value;
                OnPropertyChanged(nameof(PatientCaseNextOfKinModel));
            }
        }

        /// <summary>
        /// Each read of these command properties builds a new command object.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand EditFullNameCommand => new AsyncCommand(_ => EditFullName());

        public ICommand EditAddressCommand => new AsyncCommand(_ => EditAddress());

        /// <summary>
        /// Edit is a toggle that OnEdit handles; the string parameter is ignored.
        /// </summary>
        public ICommand EditCommand => new Command<string>(nothing => { OnEdit(); });

        public ICommand CancelCommand => new Command<string>(nothing => { OnCancel(); });

        private void PopulateCase()
        {
            lock (_loadinglock)
            {
                // The channel is read again from the repository on every call, so a reload shows
                // what is stored now and not an earlier snapshot.
                var channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);

                // Only the first call creates the model. Later calls reuse the same instance
                // through SetChannel, so bindings and the popups that hold it keep pointing at it.
                if (_patientCaseNextOfKinModel == null)
                {
                    PatientCaseNextOfKinModel = new PatientCaseNextOfKinModel(channel);
                }
                else
                {
                    _patientCaseNextOfKinModel.SetChannel(channel);
                }

                // The text is the editor's handle, then ", " and the time in "dd MMM yyyy HH:mm".
                // With no editor id but a positive timestamp, it starts with ", ". With neither,
                // it is empty.
                string lastEdited = string.Empty;
                if (!string.IsNullOrWhiteSpace(channel.LastUpdatedByUserId))
                {
                    lastEdited = _networkUserManager.GetUserHandle(channel.NetworkId, channel.LastUpdatedByUserId) ?? "";
                }

                if (channel.LastUpdatedTimeStamp > 0)
                {
                    lastEdited = lastEdited + ", " + channel.LastUpdatedTimeStamp.EpochToDateTime().ToString("dd MMM yyyy HH:mm");
                }

                LastEdited = lastEdited;
                // The user is an admin only if the channel has a server id and one of its member
                // records has the current user id with IsAdmin set.
                IsAdmin = channel.ServerChannelId != null
                    && _patientGroupChannelMemberRepository.GetByServerId(channel.ServerChannelId)
                        .Any(n => n.UserId == _securityContext.UserId && n.IsAdmin);
            }
        }

        /// <summary>
        /// The first press enters edit mode. The second saves and leaves it. If the model is
        /// invalid, nothing is sent and edit mode stays on so the user can correct it. Edit mode
        /// ends once Save completes, whether it returned true or false.
        /// </summary>
        private async void OnEdit()
        {
            if (IsEditable)
            {
                if (!PatientCaseNextOfKinModel.IsValid) return;
                await Save();
                IsEditable = false;
            }
            else
            {
                IsEditable = true;
            }
        }

        private void OnCancel()
        {
            // Reloading through SetChannel replaces the unsaved values on the model before edit
            // mode is turned off.
            PopulateCase();
            IsEditable = false;
        }

        private Task EditFullName()
        {
            if (IsEditable)
            {
                // The full-name popup is given the model instance itself and opens only in edit
                // mode.
                return PopupNavigation.Instance.PushAsync(new FullNamePopup(PatientCaseNextOfKinModel, false), true);
            }

            return Task.CompletedTask;
        }

        private Task EditAddress()
        {
            if (IsEditable)
            {
                return PopupNavigation.Instance.PushAsync(new AddressPopup(PatientCaseNextOfKinModel.AddressModel), true);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns true only when UpdateFields reports success. Any exception is logged and turned
        /// into false, and IsBusy is always cleared in finally.
        /// </summary>
        private async Task<bool> Save()
        {
            try
            {
                IsBusy = true;
                // The HL7 text comes from a fresh repository read, so only the next-of-kin details
                // are replaced and the rest of the stored data is kept.
                var channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);
                var patientData = new PatientCaseHL7Data(channel.HL7Data);

                // The phone number is passed only when NationalNumber is non-empty; otherwise an
                // empty string goes in its place. Address parts become null when the model has no
                // AddressModel.
                patientData.UpdateNextOfKinDetails(
                    PatientCaseNextOfKinModel.LastName,
                    PatientCaseNextOfKinModel.FirstName,
                    PatientCaseNextOfKinModel.Relationship,
                    string.IsNullOrEmpty(PatientCaseNextOfKinModel.NationalNumber) ? string.Empty : PatientCaseNextOfKinModel.PhoneNumber,
                    PatientCaseNextOfKinModel.Email,
                    PatientCaseNextOfKinModel.AddressModel?.AddressLine1,
                    PatientCaseNextOfKinModel.AddressModel?.AddressLine2,
                    PatientCaseNextOfKinModel.AddressModel?.AddressCity);

                // Name, identifiers and details are sent back unchanged from the stored channel;
                // only the HL7 string carries the new values.
                return await channel.UpdateFields(_apiClient,
                    EndpointAddress.RenamePatientGroup,
                    EndpointAddress.UpdateDetailPatientGroup,
                    channel.PatientName,
                    channel.PatientIdentifiers,
                    channel.PatientDetails,
                    _securityContext.ApiToken,
                    patientData.ToString());
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing stops bus events from reloading a disposed view model.
                _systemEventBus.Unsubscribe<PatientGroupDetailUpdated>(Handler);
                _systemEventBus.Unsubscribe<PatientGroupChannelChanged>(Handler);
            }

            base.Dispose(disposing);
        }

        private void Handler(PatientGroupDetailUpdated evt)
        {
            try
            {
                // Events for other channels are ignored. While editing, no reload happens, so
                // incoming changes do not overwrite values the user has not saved.
                if (evt.ServerChannelId == ThreadModel.ServerChannelId && !IsEditable)
                {
                    PopulateCase();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private void Handler(PatientGroupChannelChanged evt)
        {
            try
            {
                if (evt.ServerChannelId == ThreadModel.ServerChannelId && !IsEditable)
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
