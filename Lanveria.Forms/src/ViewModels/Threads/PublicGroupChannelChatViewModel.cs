/*
 * Backs the chat screen for a public group thread. The constructor loads the channel once and
 * copies its encryption key and mute flag, and shows the message input only when the channel
 * grants write access. GroupName and Topic are read straight from the cached channel. It
 * subscribes to no events, so nothing needs unsubscribing.
 */
using System;
using Lanveria.Forms.Models;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class PublicGroupChannelChatViewModel : ChatViewModel
    {
        /// <summary>
        /// Remains null if the constructor's lookup or cast throws; every member below tolerates
        /// that by returning false or null.
        /// </summary>
        private PublicGroupChannel _channel;
        public PublicGroupChannelChatViewModel(
            EventBus eventBus,
            ChannelManager channelManager,
            ChannelDataView channelDataView,
            ChannelMessageDataView channelMessageDataView,
            NetworkUserManager networkUserManager,
            SecurityContext securityContext,
            ChannelMediaMessageRepository channelMediaMessageRepository,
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
            try
            {
                _channel = (PublicGroupChannel) _channelDataView.GetById(Thread.ChannelId);
                EncryptionKey = _channel.EncryptionKey;
                IsMuted = _channel.IsMuted;
                // Whether the input grid is shown is decided once here, while HasWritePermission
                // asks the channel again on every call.
                ShowMessageGrid = _channel.HasWriteAccess();

            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Always reports the local user as admin for public groups, whatever the channel data
        /// says.
        /// </summary>
        public override bool IsLocalUserAdmin()
        {
            return true;
        }

        public override bool HasWritePermission()
        {
            // Returns false when the channel failed to load, instead of throwing.
            return _channel != null && _channel.HasWriteAccess();
        }

        public string GroupName
        {
            get
            {
                return _channel?.GroupName;
            }
        }

        public string Topic
        {
            get
            {
                return _channel?.Topic;
            }
        }
    }
}
