/*
 * Backs the chat screen for a one-to-one private message thread. The constructor reads the
 * channel's encryption key, mute and history-reload flags, and looks up the other participant. If
 * that participant has been removed from the network, the thread becomes read-only through
 * HasWritePermission. Hide removes the thread from the list and returns to the home screen. No
 * events are subscribed, so there is no Dispose override.
 */
using System;
using Lanveria.Forms.Models;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class PrivateMessageChannelChatViewModel : ChatViewModel
    {
        private readonly NetworkUserManager _networkUserManager;
        private readonly PrivateMessageChannelManager _privateMessageChannelManager;

        /// <summary>
        /// Starts as true, so the thread stays writable if the constructor's lookup throws before
        /// this value is set.
        /// </summary>
        private bool hasWritePermission = true;
        public PrivateMessageChannelChatViewModel(
            EventBus eventBus,
            ChannelManager channelManager,
            ChannelDataView channelDataView,
            ChannelMessageDataView channelMessageDataView,
            NetworkUserManager networkUserManager,
            SecurityContext securityContext,
            ChannelMediaMessageRepository channelMediaMessageRepository,
            PrivateMessageChannelManager privateMessageChannelManager,
            AppConfigRepository appConfigRepository,
            ChannelCommunicationService channelCommunicationService,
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
            _networkUserManager = networkUserManager;
            _privateMessageChannelManager = privateMessageChannelManager;
            try
            {
                var pmChannel = (PrivateMessageChannel) _channelDataView.GetById(Thread.ChannelId);
                EncryptionKey = pmChannel.EncryptionKey;
                IsMuted = pmChannel.IsMuted;
                PendingHistoryReload = pmChannel.PendingHistoryReload;
                
                // The counterparty is looked up within the channel's network; a removed user means
                // messages can no longer be written in this thread.
                var networkUser = networkUserManager.GetUser(pmChannel.NetworkId, pmChannel.CounterPartyUserId);
                hasWritePermission = !networkUser.RemovedFromNetwork;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the value fixed at construction; it is not refreshed later if the counterparty's
        /// status changes.
        /// </summary>
        public override bool HasWritePermission()
        {
            return hasWritePermission;
        }

        public void Hide()
        {
            // The channel is hidden for this network first, and only then does the modal
            // navigation return to the home screen.
            _privateMessageChannelManager
                .HideChannel(Thread.NetworkId, Thread.ChannelId);

            NavigationService.NavigateModalToHomeAsync(true);
        }
    }
}
