/*
 * Tracks the signed-in session: its state, the credentials and channel tokens from an
 * authentication response, and the user's networks, and reports transitions through events.
 * Establish stores every value, sets the state to Established, initialises login-dependent
 * features, raises OnUnlockDatabase synchronously and then raises OnEstablished on a thread-pool
 * task. Reestablish checks a fresh response against the stored values. If identity, keys or
 * networks differ, it raises OnContextExpired or OnNetworksChanged and keeps the stored values;
 * otherwise it updates only the token, channel groups and available version. TerminateSession
 * clears credentials, and each small state method sets one ContextState and raises its matching
 * event.
 */
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Upgrade;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
    public class SecurityContext
    {
        /// <summary>
        /// Raised synchronously inside Establish, so its handlers finish before OnEstablished is
        /// scheduled.
        /// </summary>
        public event Action<SecurityContext> OnUnlockDatabase;
        public event Action<SecurityContext> OnEstablished;
        public event Action<SecurityContext> OnBackgroundEstablished;

        public event Action<SecurityContext> OnTerminated;
        public event Action<SecurityContext> OnRequiresUpdate;
        public event Action<SecurityContext> OnCouldNotEstablish;
        public event Action<SecurityContext> OnFailedAuthentication;
        public event Action<SecurityContext> OnRequiresLogin;

        public event Action<SecurityContext> OnRequiresPinEntry;

        public event Action<SecurityContext> OnEstablishing;
        public event Action<SecurityContext> OnContextExpired;
        public event Action<SecurityContext> OnNewVersionAvailable;
        public event Action<SecurityContext> OnNetworksChanged;

        /// <summary>
        /// Only this event carries extra data: the message string passed to AppError.
        /// </summary>
        public event Action<SecurityContext, string> OnAppError;

        /// <summary>
        /// Starts as NotEstablished and is changed only by this class's own methods.
        /// </summary>
        private ContextState _state = ContextState.NotEstablished;

        public ContextState State => _state;
        public AuthenticationResponseMessage OriginalResponse { get; private set; }

        /// <summary>
        /// Set only by MarkPrimaryAuthenticated; nothing here resets it, not even TerminateSession.
        /// </summary>
        public bool IsPrimaryAuthenticated { get; private set; }

        public void Establish(AuthenticationResponseMessage rawMessage, string apiToken, string userId, string firstName, string lastName, string databaseKey, string channelGroupId,
            string pubNubSubscriptionToken, string pubNubPublishToken, string pubNubAccessToken, List<NetworkContext> networks, string globalUserChannelId, string globalUserChannelEncryptionKey,
            string globalNetworkPublicKey, string minimumVersion, string availableVersion, List<string> channelGroups)
        {
            try
            {
                // All values are stored before the state changes, so anything initialised or
                // notified below sees a complete context.
                OriginalResponse = rawMessage;
                ApiToken = apiToken;
                UserId = userId;
                FirstName = firstName;
                LastName = lastName;
                DatabaseKey = databaseKey;
                ChannelGroupId = channelGroupId;
                PubNubSubscriptionToken = pubNubSubscriptionToken;
                PubNubPublishToken = pubNubPublishToken;
                PubNubAccessToken = pubNubAccessToken;
                GlobalNetworkPublicKey = globalNetworkPublicKey;
                GlobalUserChannelEncryptionKey = globalUserChannelEncryptionKey;
                GlobalUserChannelId = globalUserChannelId;
                MinimumVersion = minimumVersion;
                AvailableVersion = availableVersion;
                Networks = networks;
                ChannelGroups = channelGroups;

                _state = ContextState.Established; // no need to raise callback as we're in that state inside this function

                // Runs after the state is Established and before either event, so login-dependent
                // features can read every stored value.
                Ioc.InitializeLoginDependentFeatures(this);

                OnUnlockDatabase?.Invoke(this);

                // Handlers run on a thread-pool task, concurrently with the caller, and anything
                // they throw is not caught by this try block.
                Task.Run(() => OnEstablished?.Invoke(this));
            }
            catch (Exception e)
            {
                // An exception is logged and swallowed; if it came after the state assignment, the
                // state stays Established.
                LogManager.Error(e.Message, e);
            }
        }

        public void Reestablish(AuthenticationResponseMessage rawMessage, string apiToken, string userId, string firstName, string lastName, string databaseKey, string channelGroupId,
            string pubNubSubscriptionToken, string pubNubPublishToken, string pubNubAccessToken, List<NetworkContext> networks, string globalUserChannelId, string globalUserChannelEncryptionKey,
            string globalNetworkPublicKey, string minimumVersion, string availableVersion, List<string> channelGroups)
        {
            try
            {
                // The raw response and API token are always replaced, even when the checks below
                // then report expiry.
                OriginalResponse = rawMessage;
                ApiToken = apiToken;

                // A difference in identity, keys, tokens, channel group or minimum version expires
                // the context without storing the new values. AvailableVersion and channel groups
                // are not part of this check.
                if (UserId != userId || FirstName != firstName || LastName != lastName || DatabaseKey != databaseKey || ChannelGroupId != channelGroupId ||
                    PubNubSubscriptionToken != pubNubSubscriptionToken || PubNubPublishToken != pubNubPublishToken || PubNubAccessToken != pubNubAccessToken || 
                    GlobalNetworkPublicKey != globalNetworkPublicKey || GlobalUserChannelEncryptionKey != globalUserChannelEncryptionKey || 
                    GlobalUserChannelId != globalUserChannelId || MinimumVersion != minimumVersion)
                {
                    OnContextExpired?.Invoke(this);
                    return;
                }

                // networks have changed?
                if (Networks.Any(n => networks.FirstOrDefault(m => m.NetworkId == n.NetworkId) == null) || 
                    networks.Any(n => Networks.FirstOrDefault(m => m.NetworkId == n.NetworkId) == null))
                {
                    OnNetworksChanged?.Invoke(this);
                    return;
                }

                // network data has changed?
                foreach (var localNetwork in networks)
                {
                    var tokenNetwork = Networks.FirstOrDefault(n => n.NetworkId == localNetwork.NetworkId);

                    if (!localNetwork.IsEquivalent(tokenNetwork))
                    {
                        OnContextExpired?.Invoke(this);
                        return;
                    }
                }

                // Channel groups are replaced only when no expiry or network change was found
                // above.
                ChannelGroups = channelGroups;

                // A plain string comparison, so any textual change, such as "10" to "010", is
                // stored and announced.
                if (AvailableVersion != availableVersion)
                {
                    AvailableVersion = availableVersion;
                    OnNewVersionAvailable?.Invoke(this);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void MarkPrimaryAuthenticated()
        {
            IsPrimaryAuthenticated = true;
        }

        public void Establishing()
        {
            _state = ContextState.Establishing;
            OnEstablishing?.Invoke(this);
        }

        /// <summary>
        /// Clears the session credentials and networks but keeps the global channel values, the
        /// public key, the version values and the channel groups.
        /// </summary>
        public void TerminateSession()
        {
            try
            {
                ApiToken = null;
                UserId = null;
                FirstName = null;
                LastName = null;
                DatabaseKey = null;
                ChannelGroupId = null;
                PubNubSubscriptionToken = null;
                PubNubPublishToken = null;
                PubNubAccessToken = null;
                Networks = null;

                // OnTerminated fires only when leaving Established or Establishing; from any other
                // state the values are cleared without an event.
                if (_state == ContextState.Established || _state == ContextState.Establishing)
                {
                    _state = ContextState.NotEstablished;
                    OnTerminated?.Invoke(this);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public string ApiToken { get; private set; }

        public string UserId { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        /// <summary>
        /// Computed on each read from the current names, which are both null after
        /// TerminateSession.
        /// </summary>
        public string LocalUserHandle => NetworkUserHandleFormatter.Format(FirstName, LastName);
        /// <summary>
        /// Unlike the other session values, it has a public setter.
        /// </summary>
        public string DatabaseKey { get; set; }
        public string ChannelGroupId { get; private set; }

        public string PubNubSubscriptionToken { get; private set; }
        public string PubNubPublishToken { get; private set; }
        public string PubNubAccessToken { get; private set; }

        public List<NetworkContext> Networks { get; private set; }

        public string GlobalUserChannelId { get; private set; }
        public string GlobalUserChannelEncryptionKey { get; private set; }

        public string GlobalNetworkPublicKey { get; private set; }

        public string MinimumVersion { get; private set; }
        public string AvailableVersion { get; private set; }

        public List<string> ChannelGroups { get; private set; }

        public bool CanIssueInvites()
        {
            // True when at least one network grants InviteNetwork with HasPermission set; Networks
            // must be non-null.
            return Networks.Any(o => o.Permissions.Any(n => n.Permission == NetworkPermissions.InviteNetwork && n.HasPermission));
        }

        public string GetPublicKeyForNetwork(string networkId)
        {
            // "global" selects the global key; any other id goes through First, which throws
            // InvalidOperationException when no network has that id.
            if (networkId == "global")
                return GlobalNetworkPublicKey;
            return Networks.First(n => n.NetworkId == networkId).ServerPublicKey;
        }

        public bool IsNewVersionAvailable()
        {
            // A missing or non-numeric value parses to 0; for example, "57" against a current
            // platform number of 56 returns true.
            int.TryParse(AvailableVersion, out var availableVersion);
            return availableVersion > UpgradeManager.CurrentPlatformNumber;
        }

        /// <summary>
        /// An immutable snapshot of one network's channels, keys, limits and decoded permissions.
        /// </summary>
        public class NetworkContext
        {
            public NetworkContext(string networkId, string networkName, string privateChannelId, string privateChannelEncryptionKey, string syncChannelId, 
                string syncChannelEncryptionKey, string serverPublicKey, int? permissions, int? groupDeliveryReportLimit, int? brandingRevision, List<string> previewFeatures)
            {
                NetworkId = networkId;
                NetworkName = networkName;
                PrivateChannelId = privateChannelId;
                PrivateChannelEncryptionKey = privateChannelEncryptionKey;
                SyncChannelId = syncChannelId;
                SyncChannelEncryptionKey = syncChannelEncryptionKey;
                ServerPublicKey = serverPublicKey;
                GroupDeliveryReportLimit = groupDeliveryReportLimit;
                BrandingRevision = brandingRevision;
                PreviewFeatures = previewFeatures;
                // MyKeys holds the same string as the private channel encryption key.
                MyKeys = PrivateChannelEncryptionKey;
                // The permissions integer is decoded once here into a list of NetworkPermission
                // entries.
                Permissions = NetworkPermissionDecoder.DecodePermissions(permissions);
            }

            public string NetworkId { get; }
            public string NetworkName { get; }
            public string PrivateChannelId { get; }
            public string PrivateChannelEncryptionKey { get; }
            public string SyncChannelId { get; }
            public string SyncChannelEncryptionKey { get; }
            public string ServerPublicKey { get; }
            public int? GroupDeliveryReportLimit { get; }
            public int? BrandingRevision { get; }
            public List<string> PreviewFeatures { get; }

            public string MyKeys { get; }
            /// <summary>
            /// Parsed again on every read; the cast throws InvalidCastException if the stored key
            /// is not an RsaEncryptionKey.
            /// </summary>
            public string MyPrivateKey => ((RsaEncryptionKey)EncryptionKey.Read(MyKeys)).PrivateKey;

            public List<NetworkPermission> Permissions { get; }

            public bool IsEquivalent(NetworkContext otherContext)
            {
                try
                {
                    // Permissions are compared as sets in both directions, so their order does not
                    // matter. PreviewFeatures is not compared.
                    return Permissions.All(n => otherContext.Permissions.Any(p => p.Permission == n.Permission && p.HasPermission == n.HasPermission)) &&
                           otherContext.Permissions.All(n => Permissions.Any(p => p.Permission == n.Permission && p.HasPermission == n.HasPermission)) &&
                           NetworkId == otherContext.NetworkId &&
                           NetworkName == otherContext.NetworkName &&
                           PrivateChannelId == otherContext.PrivateChannelId &&
                           PrivateChannelEncryptionKey == otherContext.PrivateChannelEncryptionKey &&
                           SyncChannelId == otherContext.SyncChannelId &&
                           SyncChannelEncryptionKey == otherContext.SyncChannelEncryptionKey &&
                           ServerPublicKey == otherContext.ServerPublicKey &&
                           MyKeys == otherContext.MyKeys &&
                           BrandingRevision == otherContext.BrandingRevision &&
                           GroupDeliveryReportLimit == otherContext.GroupDeliveryReportLimit;
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                    // Any exception, including one from a null otherContext, counts as equivalent,
                    // so Reestablish will not expire the context because of it.
                    return true;
                }
            }
        }

        public enum ContextState
        {
            Unknown,
            Establishing,
            Established,
            CouldNotEstablish,
            AuthenticationFailed,
            NotEstablished,
            RequiresPinEntry,
            RequiresUpdate,
            RequiresLogin,
            Error
        }

        public void BeginPinLogin()
        {
            // The state is set before the event, so handlers see RequiresPinEntry.
            _state = ContextState.RequiresPinEntry;
            OnRequiresPinEntry?.Invoke(this);
        }

        public void AbortPinLogin()
        {
            // Sets the same state and raises the same event as FailedAuthentication, so handlers
            // cannot tell an aborted PIN login from a failed authentication.
            _state = ContextState.NotEstablished;
            OnFailedAuthentication?.Invoke(this);
        }

        public void CouldNotEstablish()
        {
            _state = ContextState.CouldNotEstablish;
            OnCouldNotEstablish?.Invoke(this);
        }

        public void AppRequiresUpdate()
        {
            _state = ContextState.RequiresUpdate;
            OnRequiresUpdate?.Invoke(this);
        }

        public void FailedAuthentication()
        {
            _state = ContextState.NotEstablished;
            OnFailedAuthentication?.Invoke(this);
        }

        public void AppError(string exceptionMessage)
        {
            // The state becomes Error and the message is passed on to handlers unchanged.
            _state = ContextState.Error;
            OnAppError?.Invoke(this, exceptionMessage);
        }

        public void RequiresLogin()
        {
            // The state is set before OnRequiresLogin is raised, as in the other state methods.
            _state = ContextState.RequiresLogin;
            OnRequiresLogin?.Invoke(this);
        }
    }
}
