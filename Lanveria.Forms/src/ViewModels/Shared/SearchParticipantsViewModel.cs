/*
 * Backs an "Add Members" picker. The constructor builds one fixed candidate list: the carespace's
 * private groups when asked, then users not yet taking part. SearchText filters that list for
 * display, and taps toggle IsSelected through SelectedParticipant. Done walks the full candidate
 * list, expands ticked groups into member users, and removes duplicates against existing
 * participants and earlier picks. The result is sent on "selectedparticipants" before going back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.PrivateGroups;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared
{
    /// <summary>
    /// Lists the users of a carespace that are not yet participants (and, when asked, the private
    /// groups of that carespace), filtered by the search text. Done sends the ticked users to the
    /// subscribers of "selectedparticipants"; a ticked private group stands for its members.
    /// </summary>
    public class SearchParticipantsViewModel : BaseViewModel
    {
        private readonly PrivateGroupChannelMemberRepository _privateGroupChannelMemberRepository;
        private readonly NetworkUserRepository _networkUserRepository;
        private readonly string _networkId;
        private readonly List<string> _existingIds;

        private List<ParticipantModel> _allParticipants;
        private string _searchText;

        public SearchParticipantsViewModel(
            NetworkUserRepository networkUserRepository,
            ChannelMenuManager channelMenuManager,
            SecurityContext securityContext,
            PrivateGroupChannelMemberRepository privateGroupChannelMemberRepository,
            ObservableCollection<ParticipantModel> participants,
            string networkId,
            bool includePrivateGroups)
        {
            _networkUserRepository = networkUserRepository;
            _privateGroupChannelMemberRepository = privateGroupChannelMemberRepository;
            _networkId = networkId;
            // These ids are kept for the screen's lifetime. They exclude candidates here and
            // reject group members again in AddSelected.
            _existingIds = participants.Select(x => x.Id).ToList();

            _allParticipants = new List<ParticipantModel>();

            if (includePrivateGroups)
            {
                // Groups come first in their original order, and only those with a server id are
                // included. Done looks up members by that server id.
                _allParticipants.AddRange(channelMenuManager.PrivateGroupChannels
                    .Where(x => x.NetworkId == networkId && !string.IsNullOrEmpty(x.ServerChannelId))
                    .Select(x => new ParticipantModel(x.ServerChannelId, x.ChannelHeader, false, false, true)));
            }

            // Users are ordered by handle. The current user, users removed from the network and
            // existing participants are left out.
            _allParticipants.AddRange(_networkUserRepository.GetAll(networkId)
                .Where(x => x.UserId != securityContext.UserId && !x.RemovedFromNetwork && !_existingIds.Contains(x.UserId))
                .Select(x => new ParticipantModel(x.UserId, x.Handle, false, false, false))
                .OrderBy(x => x.Name));
        }

        public string Title => "Add Members";

        public bool IsValid => true;

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                OnPropertyChanged(nameof(FilteredParticipants));
            }
        }

        public ObservableCollection<ParticipantModel> FilteredParticipants
        {
            get
            {
                if (string.IsNullOrEmpty(SearchText))
                {
                    // A new collection is built on every read, from the same item objects, so
                    // ticks survive changes to the search.
                    return new ObservableCollection<ParticipantModel>(_allParticipants);
                }

                return new ObservableCollection<ParticipantModel>(_allParticipants
                    .Where(x => !string.IsNullOrEmpty(x.Name) && x.Name.ToLower().Contains(SearchText.ToLower())));
            }
        }

        public ParticipantModel SelectedParticipant
        {
            // The getter always returns null, so each tap toggles the item and the list selection
            // clears.
            get => null;
            set
            {
                if (value.IsNotNull())
                {
                    value.IsSelected = !value.IsSelected;
                }

                OnPropertyChanged(nameof(SelectedParticipant));
            }
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => Done());

        private async Task Done()
        {
            var selected = new List<ParticipantModel>();

            // The full list is used, so ticks hidden by the current search still count.
            foreach (ParticipantModel participant in _allParticipants.Where(x => x.IsSelected))
            {
                if (participant.PrivateGroup)
                {
                    // Group members are resolved to handles through the network repository. Their
                    // names come from there, not from the group entry.
                    foreach (PrivateGroupChannelMember member in _privateGroupChannelMemberRepository.GetByServerId(participant.Id))
                    {
                        AddSelected(selected, member.UserId, _networkUserRepository.GetUserHandle(_networkId, member.UserId));
                    }
                }
                else
                {
                    AddSelected(selected, participant.Id, participant.Name);
                }
            }

            MessagingCenter.Send(this, "selectedparticipants", selected);

            await GoBack();
        }

        private void AddSelected(List<ParticipantModel> selected, string userId, string name)
        {
            // Example: a user ticked directly who is also in a ticked group is added once. A
            // member who is already a participant is skipped.
            if (_existingIds.Contains(userId) || selected.Any(x => x.Id == userId))
            {
                return;
            }

            selected.Add(new ParticipantModel(userId, name, true, false, false));
        }
    }
}
