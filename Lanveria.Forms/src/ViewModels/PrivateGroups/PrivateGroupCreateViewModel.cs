/*
 * View model for the screen that creates a private group. The constructor fills Carespaces with
 * channel-menu networks where the user holds the OpenPrivateGroup permission. It also seeds
 * Participants with the current user and may preselect a carespace. More participants arrive from
 * SearchParticipantsViewModel through the "selectedparticipants" MessagingCenter message and are
 * appended. Tapping a participant stores it in _selectedParticipant so the slide-up menu's admin
 * and remove commands know which entry to change. Done sends the group to
 * PrivateGroupChannelManager, waits briefly for the new channel to appear in the channel menu,
 * then opens its chat.
 */
using Xamarin.Forms;
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lanveria.XamarinForms.Controls.Helpers;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Forms.Models.PrivateGroups;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Shared;
using System.Collections.Generic;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System.Linq;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Forms.ViewModels.PrivateGroups
{
    public class PrivateGroupCreateViewModel : BaseViewModel
    {

        private readonly EventBus _eventBus;
        private readonly ChannelMenuManager _channelMenuManager;
        private readonly ChannelManager _channelManager;
        private readonly NetworkUserManager _networkUserManager;
        private readonly SecurityContext _securityContext;
        private readonly PrivateGroupChannelManager _privateGroupChannelManager;
        private readonly ApiClient _apiClient;
        private readonly AppConfigRepository _appConfigRepository;

        private ObservableCollection<ParticipantModel> _participants;
        private ParticipantModel _selectedParticipant;
        private IList<CarespaceFilterModel> _carespaces;

        public PrivateGroupCreateViewModel(
            EventBus eventBus,
            PrivateGroupChannelManager privateGroupChannelManager,
            ChannelMenuManager channelMenuManager,
            ChannelManager channelManager,
            NetworkUserManager networkUserManager,
            SecurityContext securityContext,
            ApiClient apiClient,
            AppConfigRepository appConfigRepository)
        {
            _eventBus = eventBus;
            _channelMenuManager = channelMenuManager;
            _channelManager = channelManager;
            _networkUserManager = networkUserManager;
            _securityContext = securityContext;
            _privateGroupChannelManager = privateGroupChannelManager;
            _apiClient = apiClient;
            _appConfigRepository = appConfigRepository;

            // The callback handed to the model runs UpdateParticipants. Model must exist before
            // PopulateCarespaces runs, because that method assigns Model.SelectedCarespace.
            Model = new PrivateGroupCreateModel(() => UpdateParticipants());

            SetupPageEvents();
            PopulateCarespaces();
        }

        private void PopulateCarespaces()
        {
            Carespaces = new List<CarespaceFilterModel>();

            // get carespaces (same as for channels menu)

            foreach (var carespace in _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList())
            {
                // A carespace with no matching entry in the security context is skipped, as is one
                // whose entry lacks a granted OpenPrivateGroup permission.
                var ns = _securityContext.Networks.FirstOrDefault(n => n.NetworkId == carespace.Id);
                if (ns.IsNotNull())
                {
                    if (ns.Permissions.Any(n => n.Permission == NetworkPermissions.OpenPrivateGroup && n.HasPermission))
                    {
                        Carespaces.Add(carespace);
                    }
                }

            }

            // This is null when the configured home network is not among the permitted carespaces.
            var homeCarespace = Carespaces.FirstOrDefault(x => x.Id == _appConfigRepository.GetHomeNetwork());

            // Participants is created before SelectedCarespace is assigned below, so
            // UpdateParticipants has a list to clear if the model calls it then.
            Participants = new ObservableCollection<ParticipantModel>();
            Participants.Add(new ParticipantModel(_securityContext.UserId, "You", true, true, false));

            try
            {
                // The home carespace wins. Otherwise a carespace is picked only when exactly one
                // is permitted. With zero or several, nothing is selected and
                // AddParticipantsCommand does nothing until the user chooses.
                if (homeCarespace != null)
                {
                    Model.SelectedCarespace = homeCarespace;
                }
                else if (Carespaces.Count == 1)
                {
                    Model.SelectedCarespace = Carespaces.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // A failure while assigning the selection is logged, and construction still
                // completes.
                LogManager.Error(ex.Message, ex);
            }
        }


        public override async Task InitializeAsync()
        {

            await base.InitializeAsync();


        }



        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        /// <summary>
        /// Resets the list to just the current user, dropping every added participant along with
        /// their admin flags.
        /// </summary>
        private void UpdateParticipants()
        {
            Participants.Clear();
            Participants.Add(new ParticipantModel(_securityContext.UserId, "You", true, true, false));
        }

        /// <summary>
        /// Builds a new collection instead of adding in place, so the Participants setter raises
        /// PropertyChanged. Incoming entries follow the existing ones unchanged: [You] plus [A, B]
        /// gives [You, A, B].
        /// </summary>
        private void OnReceivedParticipants(IEnumerable<ParticipantModel> participants)
        {
            var updatedParticipants = new List<ParticipantModel>(Participants);
            updatedParticipants.AddRange(participants);
            Participants = new ObservableCollection<ParticipantModel>(updatedParticipants);
        }

        private async Task OnSelectedParticipantAsync(ParticipantModel value)
        {
            // This checks the stored _selectedParticipant, which the setter assigns just before
            // calling. Tapping the current user therefore opens no menu.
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

            try
            {
                IsBusy = true;
                // All participant ids are sent, including the current user, together with the
                // subset whose IsAdmin flag is set.
                OpenPrivateGroupChannelResult result = await _privateGroupChannelManager.OpenPrivateGroupChannel(
                    Model.SelectedCarespace.Id,
                    Model.GroupName,
                    Model.GroupPurpose,
                    Participants.Select(n => n.Id).ToList(),
                    Participants.Where(x => x.IsAdmin).Select(n => n.Id).ToList());

                if (result.Success)
                {
                    // Polls the channel menu every 20 ms for up to about one second, which is
                    // roughly 50 checks, waiting for the new channel to show up.
                    var EndTime = DateTime.Now.AddMilliseconds(1000);
                    ChannelMenuChannelModel channel = null;
                    ThreadModel thread = null;
                    while (channel == null && EndTime > DateTime.Now)
                    {
                        channel = _channelMenuManager.Channels
                            .FirstOrDefault(x => x.ChannelId == result.Channel.Id);

                        await Task.Delay(20);
                    }

                    // If the channel never appeared, the thread is built from the returned channel
                    // alone. Otherwise it uses the menu entry and a colour picked by
                    // CarespaceHelper from the current carespaces.
                    if (channel == null)
                    {
                        thread = new ThreadModel(result.Channel, Model.SelectedCarespace);
                    }
                    else
                    {
                        var carespaces = _channelMenuManager.Networks
                          .ConvertAll(x => new CarespaceFilterModel(x))
                          .ToList();
                        thread = new ThreadModel(
                          channel,
                          Model.SelectedCarespace,
                          false,
                          CarespaceHelper.ThreadColor(carespaces, channel));

                    }

                    await NavigationService.NavigateModallyOffHomeStackAsync(new ChatView(thread, false, ""), true);
                }
                else
                {
                    // An unsuccessful result and a thrown exception both show this same message.
                    await ShowMessage("Error", "Could not submit group details. Please check connection and try again.");
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                await ShowMessage("Error", "Could not submit group details. Please check connection and try again.");
            }
            finally
            {
                // IsBusy is cleared in every outcome, including after an error.
                IsBusy = false;
            }
        }

        #region Public
        public PrivateGroupCreateModel Model { get; set; }
        public string Title => "Create New Group";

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
            // The getter always returns null, and the setter raises PropertyChanged. Bound views
            // therefore read back no selection, while the tapped item is kept in
            // _selectedParticipant.
            get => null;
            set
            {
                if (value.IsNotNull())
                {
                    _selectedParticipant = value;
                    // Not awaited. The setter returns before the menu has finished opening.
                    OnSelectedParticipantAsync(value);
                }

                OnPropertyChanged(nameof(SelectedParticipant));
            }
        }

        public IList<CarespaceFilterModel> Carespaces
        {
            get => _carespaces;
            set
            {
                _carespaces = value;
                OnPropertyChanged(nameof(Carespaces));
            }
        }

        /// <summary>
        /// Each read of these properties creates a new command instance.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => Done());

        public ICommand AddParticipantsCommand => new Command<string>((string nothing) =>
        {
            // Needs a selected carespace with a non-empty id. The search view gets the current
            // list and that id, and its picks come back through the "selectedparticipants" message
            // handled in SetupPageEvents.
            if (!string.IsNullOrEmpty(Model.SelectedCarespace?.Id))
            {
                NavigationService.NavigateModallyToAsync(
                    new SearchParticipantsView(Participants, Model.SelectedCarespace.Id, false),
                    true);
            }
        });

        public ICommand ChangeAdminStatusCommand => new Command<string>((string nothing) =>
        {
            // Toggles the admin flag of the participant last tapped, then closes the slide-up
            // menu. The change affects which ids Done sends as admins.
            _selectedParticipant.IsAdmin = !_selectedParticipant.IsAdmin;

            NavigationService.NavigateModallyBackAsync(true);
        });

        public ICommand RemoveParticipantCommand => new Command<string>((string nothing) =>
        {
            // Removes the last tapped participant from the list, then closes the menu.
            Participants.Remove(_selectedParticipant);

            NavigationService.NavigateModallyBackAsync(true);
        });


        #endregion

        #region Private

        private void SetupPageEvents()
        {
            // The subscription is keyed on this instance. Each received list is appended through
            // OnReceivedParticipants.
            MessagingCenter.Subscribe<SearchParticipantsViewModel, List<ParticipantModel>>(this, "selectedparticipants",
                    (sender, args) =>
                    {
                        OnReceivedParticipants(args);
                    });
        }

        #endregion
    }
}
