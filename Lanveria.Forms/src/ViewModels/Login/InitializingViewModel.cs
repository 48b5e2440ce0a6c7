/*
 * Runs the first-time data fetch for each network that is not yet recorded as initialized, then
 * records every network as initialized, stores the app version, publishes
 * AppInitializationCompleted and navigates onward. The constructor starts DoInitialize, which
 * calls Initialize and, on failure, shows an error and enables RetryCommand to run the same pass
 * again. Each manager receives statusUpdate as a callback, and statusUpdate writes progress text
 * into initializingModel on the main thread. Progress between attempts is kept only in the app
 * config's initialized-networks list, which is written after every network has succeeded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Login;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class InitializingViewModel : BaseViewModel
    {
        private readonly EventBus eventBus;
        private readonly NetworkUserManager networkUserManager;
        private readonly PrivateMessageChannelManager privateMessageChannelManager;
        private readonly PrivateGroupChannelManager privateGroupChannelManager;
        private readonly PatientGroupChannelManager patientGroupChannelManager;
        private readonly PublicGroupChannelManager publicGroupChannelManager;
        private readonly NetworkRepository networkRepository;
        private readonly ServerChannelManager serverChannelManager;
        private readonly TimeTokenProvider timeTokenProvider;
        private readonly SecurityContext _securityContext;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly PinnedMediaManager _pinnedMediaManager;

        /// <summary>
        /// State bound by the view: CanRetry gates the retry button and InitializingStatus shows
        /// progress text.
        /// </summary>
        public InitializingModel initializingModel { get; set; }


        public InitializingViewModel(EventBus eventBus, SecurityContext securityContext, AppConfigRepository appConfigRepository, NetworkUserManager networkUserManager, PrivateMessageChannelManager privateMessageChannelManager, PrivateGroupChannelManager privateGroupChannelManager, PatientGroupChannelManager patientGroupChannelManager, PublicGroupChannelManager publicGroupChannelManager, NetworkRepository networkRepository, ServerChannelManager serverChannelManager, TimeTokenProvider timeTokenProvider, PinnedMediaManager pinnedMediaManager) : base(eventBus)
        {
            this.initializingModel = new InitializingModel();
            this._pinnedMediaManager = pinnedMediaManager;
            this.eventBus = eventBus;
            this.networkUserManager = networkUserManager;
            this.privateMessageChannelManager = privateMessageChannelManager;
            this.privateGroupChannelManager = privateGroupChannelManager;
            this.patientGroupChannelManager = patientGroupChannelManager;
            this.publicGroupChannelManager = publicGroupChannelManager;
            this.networkRepository = networkRepository;
            this.serverChannelManager = serverChannelManager;
            this.timeTokenProvider = timeTokenProvider;
            try
            {
                this._securityContext = securityContext;
                this._appConfigRepository = appConfigRepository;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

            // The returned task is not awaited, so construction finishes at once while the first
            // attempt runs.
            DoInitialize();
        }

        public async Task DoInitialize()
        {
            // CanRetry stays false while an attempt runs and becomes true only after a failed one,
            // so a retry cannot be started during a pass.
            initializingModel.CanRetry = false;
            // With ConfigureAwait(false) the rest of this method may resume off the UI thread,
            // including ShowMessage and the CanRetry update.
            var success = await Initialize().ConfigureAwait(false);
            if (!success)
            {
                await ShowMessage("Error", "An error occurred retrieving your Carespace. Please check connection and try again.");
                initializingModel.CanRetry = true;
            }
        }

        public async Task<bool> Initialize()
        {
            try
            {
                // Fixed two-second pause before any work begins.
                await Task.Delay(2000);
                this.statusUpdate("Retrieving Carespace members");
                this.serverChannelManager.InitializeServerChannels();

                // A null setting becomes an empty string, giving an empty list, so every network
                // is fetched; for example "N1;N2;" splits to N1 and N2 because empty entries are
                // dropped.
                var initilizedNetworks = _appConfigRepository.GetInitializedNetworks() ?? "";
                var initializedNetworksList = initilizedNetworks.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                var allNetworks = this.networkRepository.GetAll();
                // Matching is by exact NetworkId string.
                var networks = allNetworks.Where(n => !initializedNetworksList.Contains(n.NetworkId)).ToList();

                // Six fetches run in a fixed order for each network, and the first one to fail
                // returns false at once. Later steps and networks are then skipped and the stored
                // list is left unchanged, so the next attempt refetches every network not yet
                // recorded, including any that completed in this pass.
                foreach (var network in networks)
                {
                    var networkFetchResult = await this.networkUserManager.RetrieveUsersOnNetwork(network, statusUpdate);
                    if (!networkFetchResult.Success)
                    {
                        return false;
                    }
                    bool publicGroupFetchSuccess = await publicGroupChannelManager.InitializeGroupsForNetwork(network, statusUpdate);
                    if (!publicGroupFetchSuccess)
                    {
                        return false;
                    }
                    var privateGroupFetchSuccess = await this.privateGroupChannelManager.FetchAllGroupsFromServer(network, statusUpdate);
                    if (!privateGroupFetchSuccess)
                    {
                        return false;
                    }
                    var privateDmFetchSuccess = await this.privateMessageChannelManager.InitializeChannels(network, statusUpdate);
                    if (!privateDmFetchSuccess)
                    {
                        return false;
                    }
                    var patientsFetchSuccess = await this.patientGroupChannelManager.FetchAllGroupsFromServer(network, statusUpdate);
                    if (!patientsFetchSuccess)
                    {
                        return false;
                    }
                    var pinnedMediaFetchSuccess = await this._pinnedMediaManager.FetchAllGroupsFromServer(network, statusUpdate);
                    if (!pinnedMediaFetchSuccess)
                    {
                        return false;
                    }
                }

                // Stores all networks from the repository, not only the ones fetched, so with N1,
                // N2 and N3 the saved value is "N1;N2;N3" and none of them is fetched on a later
                // run.
                this._appConfigRepository.SetInitializedNetworks(string.Join(";", allNetworks.Select(n => n.NetworkId)));
                this._appConfigRepository.SetCurrentVersion(VersionTracking.CurrentVersion);

                this.eventBus.Publish(new AppInitializationCompleted());

                // Navigation happens only here, after the whole pass has succeeded.
                App.NavigateHomeOrPendingRequest();

                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged and ends as false, so DoInitialize shows the error and
                // enables retry.
                LogManager.Error(e.Message, e);
            }
            return false;
        }

        /// <summary>
        /// Used as the progress callback for the managers. Callers may be on background threads, so
        /// the bound property is set on the main thread.
        /// </summary>
        private void statusUpdate(string value)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.initializingModel.InitializingStatus = value;
            });
        }

        /// <summary>
        /// A new AsyncCommand is created on each property read, and each run starts a full new
        /// pass.
        /// </summary>
        public ICommand RetryCommand => new AsyncCommand(_ => DoInitialize());
    }
}
