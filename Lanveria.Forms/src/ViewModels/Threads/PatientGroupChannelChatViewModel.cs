/*
 * Runs the chat screen for a patient group channel on top of the shared chat view model. The
 * constructor loads the local channel, copies its key, mute and history-reload state, and
 * subscribes five event-bus handlers, which Dispose unsubscribes. The handlers keep the cached
 * channel, thread name, priority flag and member list in step with incoming events, and send the
 * user home when the group is removed. Leaving and closing happen in two steps: the Ask methods
 * only raise events so the view can confirm, then LeaveGroup or CloseCase raise progress events,
 * call the manager, and either go home or show a failure message.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class PatientGroupChannelChatViewModel : ChatViewModel
    {
        private readonly PatientGroupChannelManager _patientGroupChannelManager;
        private readonly PatientGroupChannelDataView _patientGroupChannelDataView;
        private PatientGroupChannel _channel;

        /// <summary>
        /// AskUserToLeaveGroup and AskUserToCloseGroup call no manager; they only let a subscriber,
        /// such as the view, confirm before it calls LeaveGroup or CloseCase.
        /// </summary>
        public event Action OnLeaveGroupRequested;
        public void AskUserToLeaveGroup()
        {
            OnLeaveGroupRequested?.Invoke();
        }

        public event Action OnCloseGroupRequested;
        public void AskUserToCloseGroup()
        {
            OnCloseGroupRequested?.Invoke();
        }

        public event System.Action OnLeavingGroup;
        public event System.Action OnLeftGroup;
        public event System.Action OnLeaveGroupFailed;
        /// <summary>
        /// This is async void, so callers cannot await it; they learn the outcome through
        /// OnLeftGroup or OnLeaveGroupFailed.
        /// </summary>
        public async void LeaveGroup()
        {
            OnLeavingGroup?.Invoke();

            if (await _patientGroupChannelManager.ExitGroupAsync(Thread.ChannelId))
            {
                // Navigation starts without being awaited, so OnLeftGroup is raised while it may
                // still be running.
                NavigationService.NavigateModalToHomeAsync(true);
                OnLeftGroup?.Invoke();
            }
            else
            {
                await ShowMessage("Failed", "Could not leave thread, please check connectivity and try again later");
                OnLeaveGroupFailed?.Invoke();
            }
        }

        /// <summary>
        /// A channel with no server id always passes, with a null message. Otherwise the manager
        /// decides, and a refusal returns false with the admin message.
        /// </summary>
        public bool CanLeaveGroup(out string message)
        {
            Lanveria.Mobile.Mothership.Domain.Channels.Channel channel = _channelDataView.GetById(Thread.ChannelId);

            if (channel.ServerChannelId != null)
                if (_patientGroupChannelManager.CheckIfUserCanLeaveGroup(channel.ServerChannelId))
                {
                    message = null;
                    return true;
                }
                else
                    message = "You are the admin of the thread. You cannot leave the thread without making someone else the admin of the thread.";
            else
            {
                message = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is read from the cached channel, so it is null when the constructor failed to load
        /// one or the channel has no server id yet.
        /// </summary>
        public string ServerChannelId => _channel?.ServerChannelId;

        public bool CanCloseCase(out string message)
        {
            Lanveria.Mobile.Mothership.Domain.Channels.Channel channel = _channelDataView.GetById(Thread.ChannelId);

            message = null;

            if (!_patientGroupChannelManager.CheckIfUserCanCloseCase(channel.ServerChannelId))
            {
                message = "You are not an administrator of this group, please leave instead.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// A channel without a server id counts the local user as admin.
        /// </summary>
        public override bool IsLocalUserAdmin()
        {
            Lanveria.Mobile.Mothership.Domain.Channels.Channel channel = _channelDataView.GetById(Thread.ChannelId);

            if (channel.ServerChannelId == null)
                return true;

            return _patientGroupChannelManager.IsLocalUserAdmin(channel.ServerChannelId);
        }

        public event Action OnClosingGroup;
        public event Action OnClosedGroup;
        public event Action OnCloseGroupFailed;
        /// <summary>
        /// This is also async void and follows the same pattern as LeaveGroup: a progress event,
        /// the manager call, then either home navigation plus OnClosedGroup or a message plus
        /// OnCloseGroupFailed.
        /// </summary>
        public async void CloseCase()
        {
            OnClosingGroup?.Invoke();

            if (await _patientGroupChannelManager.CloseGroupAsync(Thread.ChannelId))
            {
                NavigationService.NavigateModalToHomeAsync(true);
                OnClosedGroup?.Invoke();
            }
            else
            {
                await ShowMessage("Failed", "Could not close thread, please check connectivity and try again later");
                OnCloseGroupFailed?.Invoke();
            }
        }

        private void Handler(PatientGroupChannelChanged e)
        {
            // Because && binds tighter than ||, the channel id check applies only to
            // OpenedOnServer. MemberJoined and MemberLeft events reload the members whatever
            // channel they carry.
            if (e.Operation == PatientGroupChannelOperation.OpenedOnServer &&
                e.GetLocalChannelIdFromChannelOpenedOnServer() == Thread.ChannelId
                ||
                e.Operation == PatientGroupChannelOperation.MemberJoined ||
                e.Operation == PatientGroupChannelOperation.MemberLeft)
            {
                GetChannelMembers(true);
            }
        }

        /// <summary>
        /// This is async void, so any exception is caught and logged here instead of reaching the
        /// event bus.
        /// </summary>
        private async void Handler(PatientGroupRemoved evt)
        {
            try
            {
                if (evt.ServerChannelId == Thread.ServerChannelId)
                {
                    // The user is only told when someone else removed the group; removals by the
                    // local user, or with no user id, go straight home.
                    if (evt.EffectedByUserId != null && evt.EffectedByUserId != _securityContext.UserId)
                    {
                        var inviter = dus.GetUserHandle(evt.NetworkId, evt.EffectedByUserId);
                        // When no handle is found, the text falls back to " an administrator".
                        await ShowMessage("Patient closed", $"Patient {evt.PatientName} was closed by {inviter ?? " an administrator"}");
                    }

                    // Navigation is dispatched to the main thread, because the event may arrive on
                    // another thread.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await NavigationService.NavigateModalToHomeAsync(true);
                    });
                }
            }
            catch (Exception ex)
            {
                Mobile.Mothership.Infrastructure.Logging.LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Members are fetched once and cached in _channelMembers. Later calls return a copy of
        /// Users unless reload is true, which rebuilds both from the data view using the network id
        /// and server channel id.
        /// </summary>
        public override List<UserModel> GetChannelMembers(bool reload = false)
        {
            if (_channelMembers == null || reload)
            {
                _channelMembers = _patientGroupChannelDataView.GetMembers(Thread.NetworkId, ServerChannelId);

                Users = new System.Collections.ObjectModel.ObservableCollection<UserModel>(
                    _channelMembers.ConvertAll(x => new UserModel(x.UserId,
                    x.FirstName,
                    x.LastName)));
            }

            return Users.ToList();
        }

        /// <summary>
        /// This runs the same cache-or-reload logic on the thread pool, so Users is assigned from a
        /// background thread.
        /// </summary>
        public override System.Threading.Tasks.Task<List<UserModel>> GetChannelMembersAsync(bool reload = false)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                if (_channelMembers == null || reload)
                {
                    _channelMembers = _patientGroupChannelDataView.GetMembers(Thread.NetworkId, ServerChannelId);

                    Users = new System.Collections.ObjectModel.ObservableCollection<UserModel>(
                        _channelMembers.ConvertAll(x => new UserModel(x.UserId,
                        x.FirstName,
                        x.LastName)));
                }

                return Users.ToList();
            });
        }

        /// <summary>
        /// Events for other channels are ignored. If the cached channel has no server id, it is
        /// reloaded from the data view and its server id is copied onto Thread.
        /// </summary>
        private void Handler(PatientGroupChannelEstablished evt)
        {
            if (evt.ChannelId != Thread.ChannelId)
                return;

            if (ServerChannelId == null)
            {
                _channel = (PatientGroupChannel)_channelDataView.GetById(Thread.ChannelId);
                Thread.ServerChannelId = _channel.ServerChannelId;
            }

            IsMuted = _channel.IsMuted;
            // The reload state is copied, and the load-earlier prompt is checked, only when the
            // channel's value equals 2.
            if (_channel.PendingHistoryReload == 2)
            {
                PendingHistoryReload = _channel.PendingHistoryReload;

                ShowLoadEarlierMessagesIfNecessary();
            }
        }

        private void Handler(PatientGroupRenamed evt)
        {
            if (evt.ServerChannelId == ServerChannelId)
                Thread.ThreadName = evt.PatientName;
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException if the event's flag string names no
        /// PatientCasePriorityFlags member.
        /// </summary>
        private void Handler(PatientCaseFlagged evt)
        {
            if (evt.ServerChannelId == ServerChannelId)
                _channel.Flag = (PatientCasePriorityFlags)Enum.Parse(typeof(PatientCasePriorityFlags), evt.PriorityFlag);
        }

        /// <summary>
        /// The disposed guard makes repeated calls do nothing. The flag is set only after
        /// base.Dispose returns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // These must match the five subscriptions in the constructor, or handlers stay
                // registered on the bus after disposal.
                _eventBus.Unsubscribe<PatientGroupRenamed>(Handler);
                _eventBus.Unsubscribe<PatientGroupChannelEstablished>(Handler);
                _eventBus.Unsubscribe<PatientCaseFlagged>(Handler);
                _eventBus.Unsubscribe<PatientGroupChannelChanged>(Handler);
                _eventBus.Unsubscribe<PatientGroupRemoved>(Handler);
            }

            base.Dispose(disposing);
            disposed = true;
        }

        /// <summary>
        /// This returns the flag last set on the cached channel, either as loaded or as updated by
        /// PatientCaseFlagged events.
        /// </summary>
        public PatientCasePriorityFlags GetFlag()
        {
            return _channel.Flag;
        }

        /// <summary>
        /// Every dependency except the two patient group ones is forwarded to the base chat view
        /// model. This class keeps only those two.
        /// </summary>
        public PatientGroupChannelChatViewModel(
            EventBus eventBus,
            ChannelManager channelManager,
            ChannelDataView channelDataView,
            ChannelMessageDataView channelMessageDataView,
            NetworkUserManager networkUserManager,
            SecurityContext securityContext,
            ChannelMediaMessageRepository channelMediaMessageRepository,
            PatientGroupChannelManager patientGroupChannelManager,
            AppConfigRepository appConfigRepository,
            ChannelCommunicationService channelCommunicationService,
            PatientGroupChannelDataView patientGroupChannelDataView,
            FormsManager formsManager,
            DirectoryManager directoryManager,
            ChannelMenuManager channelMenuManager,
            ThreadModel threadModel,
            bool isPatientCare,
            PatientGroupChannelRepository patientGroupChannelRepository,
            ChecklistManager checklistManager,
            string mentionsMessageId)
            : base(eventBus,
                  channelManager,
                  channelDataView,
                  channelMessageDataView,
                  networkUserManager,
                  securityContext,
                  channelMediaMessageRepository,
                  appConfigRepository,
                  channelCommunicationService,
                  formsManager,
                  directoryManager,
                  channelMenuManager,
                  threadModel,
                  isPatientCare,
                  patientGroupChannelRepository,
                  checklistManager,
                  mentionsMessageId)
        {
            _patientGroupChannelManager = patientGroupChannelManager;
            _patientGroupChannelDataView = patientGroupChannelDataView;
            // If the lookup or the cast to PatientGroupChannel throws, the error is logged and
            // none of the five handlers are subscribed.
            try
            {
                _channel = (PatientGroupChannel)_channelDataView.GetById(Thread.ChannelId);
                // The channel's key is handed to the base view model's EncryptionKey property.
                EncryptionKey = _channel.EncryptionKey;
                IsMuted = _channel.IsMuted;
                PendingHistoryReload = _channel.PendingHistoryReload;

                eventBus.Subscribe<PatientGroupRenamed>(Handler);
                eventBus.Subscribe<PatientGroupChannelEstablished>(Handler);
                eventBus.Subscribe<PatientCaseFlagged>(Handler);
                eventBus.Subscribe<PatientGroupChannelChanged>(Handler);
                eventBus.Subscribe<PatientGroupRemoved>(Handler);

            }
            catch (Exception ex)
            {
                Mobile.Mothership.Infrastructure.Logging.LogManager.Error(ex.Message, ex);
            }
        }
    }
}
