/*
 * Lets a group admin rename a private group, change its purpose and edit its members. The screen
 * keeps the stored member list from when it opened and works on a separate list of participant
 * models. Search results are appended to that list, and each non-self member gets a slide-up menu
 * to toggle admin or remove. Done compares the two lists to find added, removed, promoted and
 * demoted members. It then sends the name and purpose and those four changes in order, stopping at
 * the first failure. A user who is not an admin gets no menus or search, and Done only goes back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PrivateGroups;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.PrivateGroups
{
    /// <summary>
    /// Name, purpose and members of an existing private group. Only a group admin may change them:
    /// Done sends the new name and purpose, then the members added, removed, promoted and demoted
    /// since the screen opened.
    /// </summary>
    public class PrivateGroupMembersViewModel : BaseViewModel
    {
        private readonly SecurityContext _securityContext;
        private readonly PrivateGroupChannelRepository _privateGroupChannelRepository;
        private readonly PrivateGroupChannelMemberRepository _privateGroupChannelMemberRepository;
        private readonly NetworkUserManager _networkUserManager;
        private readonly ApiClient _apiClient;

        /// <summary>
        /// Snapshot of the stored members taken when the screen opens. Done diffs against it, so
        /// changes stored later by other means are not part of the diff.
        /// </summary>
        private List<PrivateGroupChannelMember> _originalMembers;
        private ObservableCollection<ParticipantModel> _participants;
        private ParticipantModel _selectedParticipant;
        private bool _isAdmin;

        public PrivateGroupMembersViewModel(
            SecurityContext securityContext,
            PrivateGroupChannelRepository privateGroupChannelRepository,
            PrivateGroupChannelMemberRepository privateGroupChannelMemberRepository,
            NetworkUserManager networkUserManager,
            ApiClient apiClient,
            ThreadModel threadModel)
        {
            _securityContext = securityContext;
            _privateGroupChannelRepository = privateGroupChannelRepository;
            _privateGroupChannelMemberRepository = privateGroupChannelMemberRepository;
            _networkUserManager = networkUserManager;
            _apiClient = apiClient;
            ThreadModel = threadModel;

            // The channel is loaded once here for the model and the member list; Done reads it
            // again before sending.
            var channel = _privateGroupChannelRepository.GetById(ThreadModel.ChannelId);
            Model = new PrivateGroupMembersModel(channel);

            PopulateMembers(channel);
            SetupPageEvents();
        }

        private void PopulateMembers(PrivateGroupChannel channel)
        {
            _originalMembers = _privateGroupChannelMemberRepository.GetByServerId(channel.ServerChannelId);

            // Each member is shown as "You" for the current user and otherwise by network handle.
            // Their stored admin flag is copied into the participant model.
            Participants = new ObservableCollection<ParticipantModel>(_originalMembers
                .Select(n => new ParticipantModel(
                    n.UserId,
                    n.UserId == _securityContext.UserId ? "You" : _networkUserManager.GetUserHandle(channel.NetworkId, n.UserId),
                    true,
                    n.IsAdmin,
                    false)));

            // Admin rights come from the stored member record of the current user; they gate
            // selection, search and Done.
            IsAdmin = _originalMembers.Any(n => n.UserId == _securityContext.UserId && n.IsAdmin);
        }

        public ThreadModel ThreadModel { get; }

        public PrivateGroupMembersModel Model { get; set; }

        public string Title => "Group Members";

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
            // The getter always returns null, so a tapped row does not stay selected and can be
            // tapped again.
            get => null;
            set
            {
                // Taps by a user who is not an admin are ignored, so no member menu opens for
                // them.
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

        public ICommand AddParticipantsCommand => new Command<string>((string nothing) =>
        {
            // Only an admin can open the participant search; the picks return through the
            // "selectedparticipants" message.
            if (IsAdmin)
            {
                NavigationService.NavigateModallyToAsync(
                    new SearchParticipantsView(Participants, ThreadModel.NetworkId, false),
                    true);
            }
        });

        public ICommand ChangeAdminStatusCommand => new Command<string>((string nothing) =>
        {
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
            // The current user's own row opens no menu, so they cannot remove or demote themselves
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
                }, "Group Member");

                await NavigationService.NavigateModallyToAsync(menuModelContent, true);
            }
        }

        private async Task Done()
        {
            // For a user who is not an admin, Done sends nothing and just leaves the screen.
            if (!IsAdmin)
            {
                await GoBack();
                return;
            }

            try
            {
                IsBusy = true;

                var channel = _privateGroupChannelRepository.GetById(ThreadModel.ChannelId);
                var token = _securityContext.ApiToken;

                // Example: stored {A admin, B}, current {A, B admin, C}. This gives added [C],
                // removed none, promoted [B] and demoted [A]. A member added here goes in added
                // with their chosen admin flag and never in promoted.
                var added = Participants
                    .Where(p => _originalMembers.All(m => m.UserId != p.Id))
                    .Select(p => new PrivateGroupChannelMember(p.Id, p.IsAdmin))
                    .ToList();
                // Members in the snapshot that are no longer listed.
                var removed = _originalMembers
                    .Where(m => Participants.All(p => p.Id != m.UserId))
                    .Select(m => m.UserId)
                    .ToList();
                // Promoted and demoted contain only members that are both in the snapshot and
                // still listed, with a changed admin flag.
                var promoted = Participants
                    .Where(p => p.IsAdmin && _originalMembers.Any(m => m.UserId == p.Id && !m.IsAdmin))
                    .Select(p => p.Id)
                    .ToList();
                var demoted = Participants
                    .Where(p => !p.IsAdmin && _originalMembers.Any(m => m.UserId == p.Id && m.IsAdmin))
                    .Select(p => p.Id)
                    .ToList();

                // Name and purpose are always sent first, even when unchanged. Each later step
                // runs only if every step before it succeeded, and an empty change list skips its
                // call.
                bool success = await channel.UpdateFields(_apiClient, EndpointAddress.RenamePrivateGroup,
                    EndpointAddress.UpdatePrivateGroupTopic, Model.GroupName, Model.GroupPurpose, token);

                if (success && added.Count > 0)
                {
                    success = await channel.AddMembers(_apiClient, EndpointAddress.JoinPrivateGroup, added, token);
                }

                if (success && removed.Count > 0)
                {
                    var results = await channel.RemoveMembers(_apiClient, EndpointAddress.LeavePrivateGroup, removed, token);
                    // Removal counts as failed only if some result is FailedConnection; other
                    // per-member results still count as success.
                    success = results.All(n => n.Result != PrivateGroupChannel.RemoveMemberResult.Results.FailedConnection);
                }

                if (success && promoted.Count > 0)
                {
                    success = await channel.PromoteMembersToAdmin(_apiClient, EndpointAddress.PromotePrivateGroupAdmin, promoted, token);
                }

                if (success && demoted.Count > 0)
                {
                    success = await channel.DemoteAdmins(_apiClient, EndpointAddress.DemotePrivateGroupAdmin, demoted, token);
                }

                // On success the screen closes. On failure the user stays here with their edits,
                // though steps that already succeeded have been sent.
                if (success)
                {
                    await GoBack();
                }
                else
                {
                    await ShowMessage("Error", "Could not submit group details. Please check connection and try again.");
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void OnReceivedParticipants(IEnumerable<ParticipantModel> participants)
        {
            // A new collection is assigned so the whole-list change notification fires; the
            // incoming picks are appended after the current members.
            var updatedParticipants = new List<ParticipantModel>(Participants);
            updatedParticipants.AddRange(participants);
            Participants = new ObservableCollection<ParticipantModel>(updatedParticipants);
        }

        private void SetupPageEvents()
        {
            MessagingCenter.Subscribe<SearchParticipantsViewModel, List<ParticipantModel>>(this, "selectedparticipants",
                (sender, args) =>
                {
                    OnReceivedParticipants(args);
                });
        }
    }
}
