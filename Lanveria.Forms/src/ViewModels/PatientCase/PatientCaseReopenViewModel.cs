/*
 * Reopens an archived case on the server with a member list chosen on this screen. The list starts
 * with the current user as an admin. Members found by the participant search arrive through
 * MessagingCenter and are appended. Tapping another member opens a menu that toggles their admin
 * flag or removes them. Done sends all member ids and admin ids, then waits briefly for the
 * reopened channel to appear in the channel menu before opening its chat.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.PrivateGroups;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.PatientCase
{
    /// <summary>
    /// Reopens an archived patient case found by the archive search: the members and their admin
    /// rights are chosen here, Done reopens the case on the server and shows its thread.
    /// </summary>
    public class PatientCaseReopenViewModel : BaseViewModel
    {
        private readonly ChannelMenuManager _channelMenuManager;
        private readonly SecurityContext _securityContext;
        private readonly PatientGroupChannelManager _patientGroupChannelManager;

        private ObservableCollection<ParticipantModel> _participants;
        private ParticipantModel _selectedParticipant;

        public PatientCaseReopenViewModel(
            ChannelMenuManager channelMenuManager,
            SecurityContext securityContext,
            PatientGroupChannelManager patientGroupChannelManager,
            CarespaceFilterModel selectedCarespace,
            PatientCaseReopenCaseModel selectedPatientCase)
        {
            _channelMenuManager = channelMenuManager;
            _securityContext = securityContext;
            _patientGroupChannelManager = patientGroupChannelManager;

            // The model holds the carespace and the archived case chosen in the archive search.
            // Done reads the server ids from it.
            Model = new PatientCaseReopenModel(selectedCarespace, selectedPatientCase);

            Participants = new ObservableCollection<ParticipantModel>();
            // The current user always starts as a member and an admin. OnSelectedParticipantAsync
            // shows no menu for this entry, so it cannot be removed or demoted here.
            Participants.Add(new ParticipantModel(_securityContext.UserId, "You", true, true, false));

            SetupPageEvents();
        }

        public PatientCaseReopenModel Model { get; set; }

        public string Title => "Reopen Case";

        /// <summary>
        /// Always true, since whoever reopens a case may choose its members.
        /// </summary>
        public bool IsAdmin => true;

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
            // The getter always returns null, so the list shows no lasting selection and tapping
            // the same member again still reaches the setter.
            get => null;
            set
            {
                if (value.IsNotNull())
                {
                    _selectedParticipant = value;
                    // The tapped member is stored first; the admin and remove commands act on that
                    // stored member.
                    OnSelectedParticipantAsync(value);
                }

                OnPropertyChanged(nameof(SelectedParticipant));
            }
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => Done());

        /// <summary>
        /// The search view receives the current list and the chosen carespace id. Its picks come
        /// back through the "selectedparticipants" message.
        /// </summary>
        public ICommand AddParticipantsCommand => new Command<string>((string nothing) =>
        {
            NavigationService.NavigateModallyToAsync(
                new SearchParticipantsView(Participants, Model.SelectedCarespace.Id, false),
                true);
        });

        public ICommand ChangeAdminStatusCommand => new Command<string>((string nothing) =>
        {
            // Toggles the flag on the local model only; nothing is sent until Done. It then closes
            // the slide-up menu.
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
            // No menu is offered for the current user's own entry.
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
            try
            {
                IsBusy = true;

                // Every listed member goes in the member list, and those with IsAdmin set also go
                // in the admin list. For example, with you (admin) and one other member, that is
                // two member ids and one admin id.
                OpenPatientGroupChannelResult result = await _patientGroupChannelManager.ReopenExistingCase(
                    Model.SelectedCarespace.Id,
                    Model.SelectedPatientCase.ServerChannelId,
                    Model.SelectedPatientCase.Name,
                    string.Empty,
                    string.Empty,
                    Participants.Select(n => n.Id).ToList(),
                    Participants.Where(x => x.IsAdmin).Select(n => n.Id).ToList(),
                    string.Empty);

                if (result != null && result.Success)
                {
                    // The reopened channel may reach the local channel menu only later. The loop
                    // checks about every 20 ms for up to roughly one second.
                    var endTime = DateTime.Now.AddMilliseconds(1000);
                    ChannelMenuChannelModel channel = null;
                    ThreadModel thread;
                    while (channel == null && endTime > DateTime.Now)
                    {
                        channel = _channelMenuManager.Channels
                            .FirstOrDefault(x => x.ChannelId == result.Channel.Id);

                        await Task.Delay(20);
                    }

                    // If the channel has not appeared in time, the thread is built from the server
                    // result and the carespace alone.
                    if (channel == null)
                    {
                        thread = new ThreadModel(result.Channel, Model.SelectedCarespace);
                    }
                    else
                    {
                        // Once the channel is in the menu, the thread also gets a color that
                        // CarespaceHelper picks from all networks.
                        var carespaces = _channelMenuManager.Networks
                            .ConvertAll(x => new CarespaceFilterModel(x))
                            .ToList();
                        thread = new ThreadModel(
                            channel,
                            Model.SelectedCarespace,
                            true,
                            CarespaceHelper.ThreadColor(carespaces, channel));
                    }

                    await NavigationService.NavigateModallyOffHomeStackAsync(new ChatView(thread, true, ""), true);
                }
                else
                {
                    // Reaches here both when the call returns null and when it reports failure.
                    // With null, the logged reason is empty.
                    LogManager.Warning("Reopen case failed: " + result?.Reason);
                    await ShowMessage("Error", "Could not reopen the case. Please check connection and try again.");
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

        /// <summary>
        /// Builds a new collection rather than adding to the old one, so the setter raises a change
        /// notification for the whole list.
        /// </summary>
        private void OnReceivedParticipants(IEnumerable<ParticipantModel> participants)
        {
            var updatedParticipants = new List<ParticipantModel>(Participants);
            updatedParticipants.AddRange(participants);
            Participants = new ObservableCollection<ParticipantModel>(updatedParticipants);
        }

        private void SetupPageEvents()
        {
            // Subscribes with this instance as subscriber to lists sent by
            // SearchParticipantsViewModel under "selectedparticipants".
            MessagingCenter.Subscribe<SearchParticipantsViewModel, List<ParticipantModel>>(this, "selectedparticipants",
                (sender, args) =>
                {
                    OnReceivedParticipants(args);
                });
        }
    }
}
