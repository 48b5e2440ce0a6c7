/*
 * Backs the chat screen for a private group thread. The constructor loads the channel to seed
 * encryption, mute and history-reload state, then subscribes to four group events. The handlers
 * refresh the member list, the thread name, the server id or mute flag, or leave the screen when
 * the group is removed. Both member getters share one cached list and the observable Users
 * collection. Dispose unsubscribes the same four events before handing off to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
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
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class PrivateGroupChannelChatViewModel : ChatViewModel
    {
        private readonly PrivateGroupChannelManager _privateGroupChannelManager;
        private readonly PrivateGroupChannelDataView _privateGroupChannelDataView;
        /// <summary>
        /// Set in the constructor and reloaded when the group is established on the server; it
        /// stays null if the constructor's lookup throws, which also makes ServerChannelId null.
        /// </summary>
        private PrivateGroupChannel _channel;
        public PrivateGroupChannelChatViewModel(
            EventBus eventBus,
            ChannelManager channelManager,
            ChannelDataView channelDataView,
            ChannelMessageDataView channelMessageDataView,
            NetworkUserManager networkUserManager,
            SecurityContext securityContext,
            ChannelMediaMessageRepository channelMediaMessageRepository,
            PrivateGroupChannelManager privateGroupChannelManager,
            AppConfigRepository appConfigRepository,
            ChannelCommunicationService channelCommunicationService,
            PrivateGroupChannelDataView privateGroupChannelDataView,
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
            _privateGroupChannelManager = privateGroupChannelManager;
            _privateGroupChannelDataView = privateGroupChannelDataView;
            try
            {
                // A failed lookup or cast jumps to the catch below, so none of the event
                // subscriptions that follow are made.
                _channel = (PrivateGroupChannel) _channelDataView.GetById(Thread.ChannelId);
                EncryptionKey = _channel.EncryptionKey;
                IsMuted = _channel.IsMuted;
                PendingHistoryReload = _channel.PendingHistoryReload;

                // Each subscription here has a matching Unsubscribe in Dispose; a handler added
                // without one would stay attached to the bus after disposal.
                eventBus.Subscribe<PrivateGroupRenamed>(Handler);
                eventBus.Subscribe<PrivateGroupChannelEstablished>(Handler);
                eventBus.Subscribe<PrivateGroupChannelChanged>(Handler);
                eventBus.Subscribe<PrivateGroupRemoved>(Handler);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private void Handler(PrivateGroupChannelChanged e)
        {
            // Because && binds tighter than ||, only AdminPromoted is checked against this
            // thread's channel; MemberJoined and MemberLeft force a reload whatever channel they
            // came from.
            if (e.Operation == PrivateGroupChannelOperation.AdminPromoted && e.GetLocalChannelIdFromChannelOpenedOnServer() == Thread.ChannelId
                || e.Operation == PrivateGroupChannelOperation.MemberJoined || e.Operation == PrivateGroupChannelOperation.MemberLeft)
            {
                GetChannelMembers(true);
            }
        }

        private void Handler(PrivateGroupRemoved evt)
        {
            try
            {
                // Removal events carry the server channel id, so a group not yet established on
                // the server (null id) only matches an event whose id is also null.
                if (evt.ServerChannelId == ServerChannelId)
                {
                    // The modal navigation is queued onto the UI thread with
                    // BeginInvokeOnMainThread rather than run on the thread that raised the event.
                    Device.BeginInvokeOnMainThread(async () =>
                   {
                       await NavigationService.NavigateModalToHomeAsync(true);
                   });

                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public override bool DeliveryReportsEnabled()
        {
            // The ack decision is delegated to the channel manager for the cached channel object.
            return _channelManager
                .AcksEnabledForChannel(_channel);
        }

        public override List<UserModel> GetChannelMembers(bool reload = false)
        {
            // Members are fetched once and cached; later calls reuse the cache unless reload is
            // true. Both getters replace Users on every fetch and return a fresh copy of it.
            if (_channelMembers == null
                || reload)
            {
                _channelMembers = _privateGroupChannelDataView
                    .GetMembers(Thread.NetworkId, ServerChannelId);

                Users = new ObservableCollection<UserModel>(_channelMembers
                                    .ConvertAll(x =>
                                    {
                                        return new UserModel(x.UserId, x.FirstName, x.LastName);
                                    }));
            }
            return Users.ToList();
        }

        public override Task<List<UserModel>> GetChannelMembersAsync(bool reload = false)
        {
            // Runs the same cache-or-fetch logic as GetChannelMembers on a thread-pool thread,
            // updating the same _channelMembers and Users fields.
            return Task.Run(() =>
            {
                if (_channelMembers == null
                    || reload)
                {
                    _channelMembers = _privateGroupChannelDataView
                        .GetMembers(Thread.NetworkId, ServerChannelId);

                    Users = new ObservableCollection<UserModel>(_channelMembers
                        .ConvertAll(x =>
                        {
                            return new UserModel(x.UserId, x.FirstName, x.LastName);
                        }));
                }

                return Users.ToList();
            });
        }

        private void Handler(PrivateGroupChannelEstablished evt)
        {
            // The event is raised for any group, so events for other local channels are ignored.
            if (evt.ChannelId != Thread.ChannelId)
            {
                return;
            }

            // A null server id means the group had not reached the server when this view model was
            // built; the channel is re-read so the new server id can be copied onto the thread
            // model.
            if (ServerChannelId == null)
            {
                _channel = (PrivateGroupChannel) _channelDataView.GetById(Thread.ChannelId);
                Thread.ServerChannelId = _channel.ServerChannelId;
            }

            // Runs whether or not the channel was re-read, so the mute flag reflects the cached
            // channel object.
            IsMuted = _channel.IsMuted;
        }

        private void Handler(PrivateGroupRenamed evt)
        {
            if (evt.ServerChannelId == ServerChannelId)
            {
                Thread.ThreadName = evt.GroupName;
            }
        }

        public string ServerChannelId
        {
            get
            {
                return _channel?.ServerChannelId;
            }
        }

        public async void LeaveGroup()
        {
            // On success the screen returns home; on failure a message is shown and the thread
            // stays open.
            var result = await _privateGroupChannelManager.RemoveGroupAsync(Thread.ChannelId);
            if (result)
            {
                NavigationService.NavigateModalToHomeAsync(true);
            }
            else
            {
                await ShowMessage("Failed", "Could not leave thread, please check connectivity and try again later");
                return;
            }
        }

        /// <summary>
        /// Answers true with a null message when leaving is allowed, or false with the text to show
        /// the user.
        /// </summary>
        public bool CanLeaveGroup(out string message)
        {
            var channel = _channelDataView.GetById(Thread.ChannelId);
            // A group with no server id yet is always allowed to be left; otherwise the manager
            // decides, and a refusal is reported as the admin case.
            if (channel.ServerChannelId != null)
            {
                if (_privateGroupChannelManager.CheckIfUserCanLeaveGroup(channel.ServerChannelId))
                {
                    message = null;
                    return true;
                }

                message = "You are the admin of the thread. You cannot leave the thread without making someone else the admin of the thread.";
                return false;
            }

            message = null;
            return true;
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Guards against running the unsubscribe and base disposal twice.
            if (disposed) return;

            if (disposing)
            {
                _eventBus.Unsubscribe<PrivateGroupChannelEstablished>(Handler);
                _eventBus.Unsubscribe<PrivateGroupRenamed>(Handler);
                _eventBus.Unsubscribe<PrivateGroupChannelChanged>(Handler);
                _eventBus.Unsubscribe<PrivateGroupRemoved>(Handler);
            }

            // The base class is disposed before disposed is set here, so this class's guard only
            // takes effect after both have finished.
            base.Dispose(disposing);
            disposed = true;
        }

        #endregion
    }
}
