/*
 * Edits the member list of an existing patient case. On construction it loads the channel's
 * members as a baseline and shows them as participants, labelling the current user "You". An admin
 * can add people through the participant search, whose picks come back over MessagingCenter and
 * are appended, and can use a slide-up menu to toggle another member's admin flag or remove them.
 * All of these change only the local list until Done. Done compares that list with the baseline by
 * user id and sends join, leave, promote and demote requests in that order. It goes back on
 * success, shows an error on failure, and for non-admins just goes back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.PrivateGroups;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.PatientCase
{
    /// <summary>
    /// Members of an existing patient case. Only a case admin may change them: Done sends the
    /// members added, removed, promoted and demoted since the screen opened.
    /// </summary>
    public class PatientCaseMembersViewModel : BaseViewModel
    {
        private readonly SecurityContext _securityContext;
        private readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        private readonly PatientGroupChannelMemberRepository _patientGroupChannelMemberRepository;
        private readonly NetworkUserManager _networkUserManager;
        private readonly ApiClient _apiClient;

        /// <summary>
        /// The baseline for Done's comparison; it is set only in PopulateMembers.
        /// </summary>
        private List<PatientGroupChannelMember> _originalMembers;
        private ObservableCollection<ParticipantModel> _participants;
        private ParticipantModel _selectedParticipant;
        private bool _isAdmin;

        public PatientCaseMembersViewModel(
            SecurityContext securityContext,
            PatientGroupChannelRepository patientGroupChannelRepository,
            PatientGroupChannelMemberRepository patientGroupChannelMemberRepository,
            NetworkUserManager networkUserManager,
            ApiClient apiClient,
            ThreadModel threadModel)
        {
            _securityContext = securityContext;
            _patientGroupChannelRepository = patientGroupChannelRepository;
            _patientGroupChannelMemberRepository = patientGroupChannelMemberRepository;
            _networkUserManager = networkUserManager;
            _apiClient = apiClient;
            ThreadModel = threadModel;

            var channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);
            Model = new PatientCaseMembersModel(channel);

            PopulateMembers(channel);
            SetupPageEvents();
        }

        private void PopulateMembers(PatientGroupChannel channel)
        {
            _originalMembers = _patientGroupChannelMemberRepository.GetByServerId(channel.ServerChannelId);

            // Each member's handle is looked up in the channel's network, except the current user,
            // who is shown as "You".
            Participants = new ObservableCollection<ParticipantModel>(_originalMembers
                .Select(n => new ParticipantModel(
                    n.UserId,
                    n.UserId == _securityContext.UserId ? "You" : _networkUserManager.GetUserHandle(channel.NetworkId, n.UserId),
                    true,
                    n.IsAdmin,
                    false)));

            // The user is an admin only when their own member row has IsAdmin set.
            IsAdmin = _originalMembers.Any(n => n.UserId == _securityContext.UserId && n.IsAdmin);
        }

        public ThreadModel ThreadModel { get; }

        public PatientCaseMembersModel Model { get; set; }

        public string Title => "Case Members";

        public bool IsAdmin
        {
            get => _isAdmin;
            set
            {
                _isAdmin = value;
                OnPropertyChanged(nameof(IsAdmin));
            }
        }

        public ObservableCollection<ParticipantModel> Participants
        {
            get => _participants;
            set
            {
                _participants = value;
                OnPropertyChanged(nameof(Participants));
            }
        }

        public ParticipantModel SelectedParticipant
        {
            // The getter always returns null, so the tapped item is kept in _selectedParticipant
            // for the menu commands.
            get => null;
            set
            {
                // Taps by non-admins and null values are ignored, but the change notification is
                // still raised.
                if (value.IsNotNull() && IsAdmin)
                {
                    _selectedParticipant = value;
                    OnSelectedParticipantAsync(value);
                }

                OnPropertyChanged(nameof(SelectedParticipant));
            }
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => Done());

        /// <summary>
        /// The search view receives the live Participants collection and the thread's network id,
        /// and only admins can open it.
        /// </summary>
        public ICommand AddParticipantsCommand => new Command<string>((string nothing) =>
        {
            if (IsAdmin)
            {
                NavigationService.NavigateModallyToAsync(
                    new SearchParticipantsView(Participants, ThreadModel.NetworkId, false),
                    true);
            }
        });

        public ICommand ChangeAdminStatusCommand => new Command<string>((string nothing) =>
        {
            // Acts on the last tapped participant, and the modal menu closes afterwards; the
            // server is only told on Done.
            _selectedParticipant.IsAdmin = !_selectedParticipant.IsAdmin;

            NavigationService.NavigateModallyBackAsync(true);
        });

        public ICommand RemoveParticipantCommand => new Command<string>((string nothing) =>
        {
            Participants.Remove(_selectedParticipant);

            NavigationService.NavigateModallyBackAsync(true);
        });

        private async Task OnSelectedParticipantAsync(ParticipantModel value)
        {
            // No menu opens for the user's own row, so the user cannot remove or demote themselves
            // here.
            if (_selectedParticipant.Id != _securityContext.UserId)
            {
                var menuModelContent = new SlideUpMenuView(new List<SlideUpMenuModel>()
                {
                    new SlideUpMenuModel()
                    {
                        MenuIcon = "\uF848",
                        Name = value.AdminMenuItemString,
                        Command = ChangeAdminStatusCommand
                    },
                    new SlideUpMenuModel()
                    {
                        MenuIcon = "\uF015",
                        Name = "Remove",
                        Command = RemoveParticipantCommand
                    }
                }, "Case Member");

                await NavigationService.NavigateModallyToAsync(menuModelContent, true);
            }
        }

        private async Task Done()
        {
            // Non-admins cannot change anything, so Done simply leaves.
            if (!IsAdmin)
            {
                await GoBack();
                return;
            }

            try
            {
                IsBusy = true;

                var channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);
                var token = _securityContext.ApiToken;

                // Example: baseline A (admin) and B, current list B (admin) and C. Added is C,
                // removed is A, promoted is B, and demoted is empty. A newly added member is never
                // in promoted or demoted, because its admin flag goes in the join request.
                var added = Participants
                    .Where(p => _originalMembers.All(m => m.UserId != p.Id))
                    .ToList();
                var removed = _originalMembers
                    .Where(m => Participants.All(p => p.Id != m.UserId))
                    .Select(m => m.UserId)
                    .ToList();
                var promoted = Participants
                    .Where(p => p.IsAdmin && _originalMembers.Any(m => m.UserId == p.Id && !m.IsAdmin))
                    .Select(p => p.Id)
                    .ToList();
                var demoted = Participants
                    .Where(p => !p.IsAdmin && _originalMembers.Any(m => m.UserId == p.Id && m.IsAdmin))
                    .Select(p => p.Id)
                    .ToList();

                // Because && short-circuits, once one request fails, every later request in all
                // four loops is skipped and success stays false.
                bool success = true;

                foreach (ParticipantModel participant in added)
                {
                    success = success && await Post(EndpointAddress.JoinPatientGroup, new PatientGroupJoinRequestMessage
                    {
                        NetworkId = channel.NetworkId,
                        ServerChannelId = channel.ServerChannelId,
                        UserId = participant.Id,
                        IsAdmin = participant.IsAdmin
                    }.EncodeMessage());
                }

                foreach (string userId in removed)
                {
                    // Removals go through the channel's RemoveMember rather than Post.
                    success = success && await channel.RemoveMember(_apiClient, EndpointAddress.LeavePatientGroup, userId, token);
                }

                foreach (string userId in promoted)
                {
                    success = success && await Post(EndpointAddress.PatientGroupPromoteAdmin, new PatientGroupPromoteAdminRequestMessage
                    {
                        NetworkId = channel.NetworkId,
                        ServerChannelId = channel.ServerChannelId,
                        UserId = userId
                    }.EncodeMessage());
                }

                foreach (string userId in demoted)
                {
                    success = success && await Post(EndpointAddress.PatientGroupDemoteAdmin, new PatientGroupDemoteAdminRequestMessage
                    {
                        NetworkId = channel.NetworkId,
                        ServerChannelId = channel.ServerChannelId,
                        UserId = userId
                    }.EncodeMessage());
                }

                if (success)
                {
                    await GoBack();
                }
                else
                {
                    // The page stays open with its edits. A second Done recomputes the lists
                    // against the same baseline, so requests that already succeeded are sent
                    // again.
                    await ShowMessage("Error", "Could not submit case members. Please check connection and try again.");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and the user sees no message for them.
                LogManager.Error(ex.Message, ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task<bool> Post(string endpoint, string message)
        {
            var response = await _apiClient.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, _securityContext.ApiToken);

            // True only when the response reports a success status code.
            return response.IsSuccessStatusCode;
        }

        private void OnReceivedParticipants(IEnumerable<ParticipantModel> participants)
        {
            // The list is copied and the collection replaced, which raises a Participants change.
            // Ids already present are not filtered out here.
            var updatedParticipants = new List<ParticipantModel>(Participants);
            updatedParticipants.AddRange(participants);
            Participants = new ObservableCollection<ParticipantModel>(updatedParticipants);
        }

        private void SetupPageEvents()
        {
            // Receives the participants picked in the search view under the "selectedparticipants"
            // message, with this instance as subscriber.
            MessagingCenter.Subscribe<SearchParticipantsViewModel, List<ParticipantModel>>(this, "selectedparticipants",
                (sender, args) =>
                {
                    OnReceivedParticipants(args);
                });
        }
    }
}
