/*
 * Runs a data pass after an app update. It turns channel communication off and loads network users
 * and all private group, private message, public group and patient group channels. It then scans
 * each channel's stored text messages and flags those that mention the signed-in user. Progress
 * text and a percentage are pushed to UpgradeModel on the main thread. On success it turns
 * communication back on, records the current app version and the mentions-configured flag, and
 * navigates on. On failure it shows an error and enables RetryCommand, which reruns the whole
 * pass. The constructor starts the pass without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Login;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class UpgradeViewModel : BaseViewModel
    {
        private readonly EventBus _eventBus;
        private readonly NetworkUserManager _networkUserManager;
        private readonly PrivateMessageChannelManager _privateMessageChannelManager;
        private readonly PrivateGroupChannelManager _privateGroupChannelManager;
        private readonly PatientGroupChannelManager _patientGroupChannelManager;
        private readonly PublicGroupChannelManager _publicGroupChannelManager;
        private readonly NetworkRepository _networkRepository;
        private readonly ServerChannelManager _serverChannelManager;
        private readonly TimeTokenProvider _timeTokenProvider;
        private readonly SecurityContext _securityContext;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly PinnedMediaManager _pinnedMediaManager;
        private readonly ChannelTextMessageRepository _channelTextMessageRepository;
        protected readonly ChannelMessageDataView _channelMessageDataView;
        private readonly PrivateGroupChannelRepository _privateGroupChannelRepository;
        private readonly PrivateMessageChannelRepository _privateMessageChannelRepository;
        private readonly PublicGroupChannelRepository _publicGroupChannelRepository;
        private readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        private readonly NetworkUserRepository _networkUserRepository;


        /// <summary>
        /// Bound state for the page: status text, progress fraction and whether retry is allowed.
        /// </summary>
        public UpgradeModel UpgradeModel { get; set; }

        /// <summary>
        /// These three lists are rebuilt on each run of Initialize, so a retry starts from empty
        /// lists.
        /// </summary>
        public List<ChannelMenuChannelModel> Channels { get; private set; }
        public List<ChannelMenuNetworkModel> Networks { get; private set; }
        public List<NetworkUser> NetworkUsers { get; private set; }

        public UpgradeViewModel(EventBus eventBus,
            SecurityContext securityContext,
            AppConfigRepository appConfigRepository,
            NetworkUserManager networkUserManager,
            PrivateMessageChannelManager privateMessageChannelManager,
            PrivateGroupChannelManager privateGroupChannelManager,
            PatientGroupChannelManager patientGroupChannelManager,
            PublicGroupChannelManager publicGroupChannelManager,
            NetworkRepository networkRepository,
            ServerChannelManager serverChannelManager,
            TimeTokenProvider timeTokenProvider,
            PinnedMediaManager pinnedMediaManager,
            PrivateGroupChannelRepository privateGroupChannelRepository,
            PrivateMessageChannelRepository privateMessageChannelRepository,
            PublicGroupChannelRepository publicGroupChannelRepository,
            PatientGroupChannelRepository patientGroupChannelRepository,
            ChannelTextMessageRepository channelTextMessageRepository,
            ChannelMessageDataView channelMessageDataView,
            NetworkUserRepository networkUserRepository)
        {
            UpgradeModel = new UpgradeModel();
            _pinnedMediaManager = pinnedMediaManager;
            _eventBus = eventBus;
            _networkUserManager = networkUserManager;
            _privateMessageChannelManager = privateMessageChannelManager;
            _privateGroupChannelManager = privateGroupChannelManager;
            _patientGroupChannelManager = patientGroupChannelManager;
            _publicGroupChannelManager = publicGroupChannelManager;
            _networkRepository = networkRepository;
            _serverChannelManager = serverChannelManager;
            _timeTokenProvider = timeTokenProvider;
            _privateGroupChannelRepository = privateGroupChannelRepository;
            _privateMessageChannelRepository = privateMessageChannelRepository;
            _publicGroupChannelRepository = publicGroupChannelRepository;
            _patientGroupChannelRepository = patientGroupChannelRepository;
            _channelTextMessageRepository = channelTextMessageRepository;
            _channelMessageDataView = channelMessageDataView;
            _networkUserRepository = networkUserRepository;

            try
            {
                _securityContext = securityContext;
                _appConfigRepository = appConfigRepository;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

            // Not awaited: the upgrade starts while the constructor returns, so every field must
            // already be assigned above this call.
            DoUpgrade();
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
        /// CanRetry stays false while a pass runs and becomes true only after a failed one.
        /// </summary>
        public async Task DoUpgrade()
        {
            UpgradeModel.CanRetry = false;

            // After ConfigureAwait(false) the rest of this method may resume off the UI thread.
            if (!await Initialize().ConfigureAwait(false))
            {
                await ShowMessage("Error", "An error occurred upgrading the applicaton. Please try again.");
                UpgradeModel.CanRetry = true;
            }
        }

        /// <summary>
        /// Returns true after all channels are processed and the config is updated, and false if
        /// any step throws. The exception is logged rather than rethrown.
        /// </summary>
        public async Task<bool> Initialize()
        {
            try
            {
                var service = Ioc.Get<ChannelCommunicationService>();
                service.TurnCommunicationOff();
                statusUpdate("Preparing application for upgrade");
                await Task.Delay(2000);
                NetworkUsers = new List<NetworkUser>();
                // Networks come from the repository's list for the home network, each reduced to
                // its name and id.
                Networks = _networkRepository.GetAll(_appConfigRepository.GetHomeNetwork())
                    .Select(n => new ChannelMenuNetworkModel(n.NetworkName, n.NetworkId)).ToList();
                foreach (var network in Networks)
                {
                    // Users of all networks are merged into one list, which MentionInContent
                    // searches by name.
                    var users = _networkUserRepository.GetAll(network.Id).ToList();
                        NetworkUsers.AddRange(users);

                }
                Channels = new List<ChannelMenuChannelModel>();

                Channels.AddRange(_privateGroupChannelRepository.GetAll()
                    .Select(n => new ChannelMenuChannelModel(n)).ToList());

                var pmmodels = _privateMessageChannelRepository.GetAll()
                    .Select(n => new ChannelMenuChannelModel(n, _networkUserManager.GetUserHandle(n.NetworkId, n.CounterPartyUserId)))
                    .ToList();
                // Private-message channels whose ChannelHeader is null are dropped, so their
                // messages are never scanned.
                pmmodels.RemoveAll(n => n.ChannelHeader == null);
                Channels.AddRange(pmmodels);

                Channels.AddRange(_publicGroupChannelRepository.GetAll()
                    .Select(n => new ChannelMenuChannelModel(n)));
                Channels.AddRange(_patientGroupChannelRepository.GetAll()
                    .Select(n => new ChannelMenuChannelModel(n)));

                // Progress is i divided by the channel count; with 4 channels the third gives 0.75
                // and the last gives 1.0. With no channels the loop never runs, so nothing is
                // divided by zero.
                var i = 1;
                foreach (var channel in Channels)
                {
                    statusUpdate($"Processing Thread {i} of {Channels.Count}");
                    UpgradeModel.UpgradingPercentage = (float)i / Channels.Count;
                    await Task.Delay(50);
                    ProcessMessages(channel);
                    i++;

                }

                service.TurnCommunicationOn();
                // The version and mentions flag are written only after every channel is processed,
                // so a pass that throws records neither.
                _appConfigRepository.SetCurrentVersion(VersionTracking.CurrentVersion);
                _appConfigRepository.SetMentionsConfigured(true);
                App.NavigateHomeOrPendingRequest();
                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Loads up to 500000 history entries for the channel and checks only ChannelTextMessage
        /// items. Formatted content is checked first, and plain content only when that found no
        /// mention. Only flagged messages are saved, one at a time.
        /// </summary>
        private void ProcessMessages(ChannelMenuChannelModel channel)
        {
            var mention = false;
            var messages = _channelMessageDataView.GetHistoryByLocalId(channel.ChannelId, 500000, true);
            foreach (var m in messages)
            {
                if (m is ChannelTextMessage)
                {

                    var msg = m as ChannelTextMessage;
                    // Reset for each message, so a flag from the previous message does not carry
                    // over.
                    mention = false;
                    if (!string.IsNullOrEmpty(msg.FormattedContent))
                    {
                        mention = MentionInFormattedContent(msg.FormattedContent);
                    }

                    if (!string.IsNullOrEmpty(msg.Content) && !mention)
                    {
                        // mention is always false here, so the OR works like a plain assignment.
                        mention |= MentionInContent(msg.Content);
                    }

                    if (mention)
                    {
                        msg.SetMentioned();
                        _channelTextMessageRepository.Save(msg);
                    }
                }
            }

        }

        private bool MentionInContent(string content)
        {
            Regex regex = new Regex("([@#][\\S_-]+)");
            var mm = regex.Matches(content);
            if (mm.Count > 0)
            {
                foreach (Match group in mm)
                {
                    NetworkUser matched =
                    NetworkUsers.FirstOrDefault(x =>
                        ("@" + x.FirstName + x.LastName).Replace(" ", "") == group.Value);
                    if (matched != null && matched.UserId == _securityContext.UserId)
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Looks for tags like "&lt;U42&gt;" and compares the text after U with the signed-in
        /// user's id. The greedy match means adjacent tags with no whitespace, such as
        /// "&lt;U1&gt;&lt;U2&gt;", form one match whose group is "1&gt;&lt;U2".
        /// </summary>
        private bool MentionInFormattedContent(string formattedContent)
        {
            var regex = new Regex("<U(\\S+)>");
            var mm = regex.Matches(formattedContent);
            if (mm.Count > 0)
            {
                foreach (var match in mm)
                {
                    if (((Match)match).Groups[1].Value == _securityContext.UserId)
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }




        /// <summary>
        /// Posts the status to the main thread, so the bound label is updated there whatever thread
        /// called.
        /// </summary>
        private void statusUpdate(string value)
        {
            Device.BeginInvokeOnMainThread(() => { UpgradeModel.UpgradingStatus = value; });
        }


        /// <summary>
        /// Reruns the whole pass, including the communication shutdown and the rebuilding of all
        /// lists.
        /// </summary>
        public ICommand RetryCommand => new AsyncCommand(_ => DoUpgrade());
    }
}
