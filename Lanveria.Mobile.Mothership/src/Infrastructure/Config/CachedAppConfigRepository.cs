/*
 * Wraps the SQL-backed settings store with an in-memory read-through, write-through cache that
 * holds one CachedValue per setting. Each getter reads the store only on its first call and
 * answers from memory after that. Each setter updates memory first and then writes to the store.
 * Once a value is loaded, changes made directly through the wrapped AppConfigSqlRepository are not
 * seen by this instance. The class takes no lock around these steps.
 */
using Lanveria.Mobile.Mothership.Domain.Config;
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Config
{
    public class CachedAppConfigRepository : AppConfigRepository
    {
        /// <summary>
        /// The concrete store that every cache miss reads from and every setter writes through to.
        /// Apart from the CachedValue fields, this class keeps no other copy of the settings.
        /// </summary>
        private readonly AppConfigSqlRepository _repository;

        public CachedAppConfigRepository(AppConfigSqlRepository repository)
        {
            // The argument is stored without a null check, so a null repository only fails later:
            // at the first getter whose cache is still empty, or at the first setter.
            _repository = repository;
        }

        public string GetApiVersion()
        {
            // The test is on HasLoaded, not on the value, so a null or empty string read from the
            // store still counts as loaded. Example: if the store returns null on the first call,
            // Set(null) marks it loaded, and every later call returns null without another store
            // read.
            if (!_apiVersion.HasLoaded)
            {
                _apiVersion.Set(_repository.GetApiVersion());
            }
            return _apiVersion.Get();
        }

        public void SetApiVersion(string apiVersion)
        {
            // The cache is updated before the store write. If the repository's SetApiVersion
            // throws, the exception reaches the caller, but this instance keeps returning the new
            // value while the store still holds the old one.
            _apiVersion.Set(apiVersion);
            _repository.SetApiVersion(apiVersion);
        }

        /// <summary>
        /// This field is declared below the methods that use it. Field initialisers run before the
        /// constructor body, so the holder exists before any getter or setter can be called.
        /// </summary>
        private readonly CachedValue<string> _apiVersion = new CachedValue<string>();


        public int GetMessageRetryLimit()
        {
            if (!_messageRetryLimit.HasLoaded)
            {
                // Any int the store returns is cached as loaded, 0 included. The default 0 inside
                // CachedValue is never returned on its own, because this branch runs first.
                _messageRetryLimit.Set(_repository.GetMessageRetryLimit());
            }
            return _messageRetryLimit.Get();
        }

        public void SetMessageRetryLimit(int count)
        {
            _messageRetryLimit.Set(count);
            // Example: after SetMessageRetryLimit(5), GetMessageRetryLimit returns 5 from memory
            // and does not query the store again for this instance.
            _repository.SetMessageRetryLimit(count);
        }

        private readonly CachedValue<int> _messageRetryLimit = new CachedValue<int>();

        public string GetDevicePushToken()
        {
            if (!_devicePushToken.HasLoaded)
            {
                // A token read as null or empty is cached like any other value. For this getter to
                // report a new token, SetDevicePushToken must be called on this instance rather
                // than writing the store directly.
                _devicePushToken.Set(_repository.GetDevicePushToken());
            }
            return _devicePushToken.Get();
        }

        public void SetDevicePushToken(string devicePushToken)
        {
            _devicePushToken.Set(devicePushToken);
            _repository.SetDevicePushToken(devicePushToken);
        }

        private readonly CachedValue<string> _devicePushToken = new CachedValue<string>();


        public string GetDeviceOsType()
        {
            if (!_deviceOsType.HasLoaded)
            {
                _deviceOsType.Set(_repository.GetDeviceOsType());
            }
            return _deviceOsType.Get();
        }

        public void SetDeviceOsType(string deviceOsType)
        {
            _deviceOsType.Set(deviceOsType);
            _repository.SetDeviceOsType(deviceOsType);
        }

        private readonly CachedValue<string> _deviceOsType = new CachedValue<string>();

        public string GetLastRegisteredVersionForNotifications()
        {
            if (!_lastRegisteredVersionForNotifications.HasLoaded)
            {
                _lastRegisteredVersionForNotifications.Set(_repository.GetLastRegisteredVersionForNotifications());
            }
            return _lastRegisteredVersionForNotifications.Get();
        }

        public void SetLastRegisteredVersionForNotifications(string lastRegisteredVersionForNotifications)
        {
            _lastRegisteredVersionForNotifications.Set(lastRegisteredVersionForNotifications);
            _repository.SetLastRegisteredVersionForNotifications(lastRegisteredVersionForNotifications);
        }

        /// <summary>
        /// Each setting owns a private readonly CachedValue. Readonly fixes the holder object,
        /// while Set still changes what it contains.
        /// </summary>
        private readonly CachedValue<string> _lastRegisteredVersionForNotifications = new CachedValue<string>();

        public string GetLastRegisteredDeviceToken()
        {
            if (!_lastRegisteredDeviceToken.HasLoaded)
            {
                _lastRegisteredDeviceToken.Set(_repository.GetLastRegisteredDeviceToken());
            }
            return _lastRegisteredDeviceToken.Get();
        }

        public void SetLastRegisteredDeviceToken(string lastRegisteredDeviceToken)
        {
            _lastRegisteredDeviceToken.Set(lastRegisteredDeviceToken);
            // If this store write throws, the token cached on the line above stays in memory. The
            // caller sees the exception, and later gets still return the new token.
            _repository.SetLastRegisteredDeviceToken(lastRegisteredDeviceToken);
        }

        private readonly CachedValue<string> _lastRegisteredDeviceToken = new CachedValue<string>();

        public bool GetHasAgreedTerms()
        {
            if (!_hasAgreedTerms.HasLoaded)
            {
                // A false read from the store is cached and counts as loaded; HasLoaded, not the
                // value, is what stops a second read. Example: the store gives false, then
                // SetHasAgreedTerms(true) makes later gets return true with no store read.
                _hasAgreedTerms.Set(_repository.GetHasAgreedTerms());
            }
            return _hasAgreedTerms.Get();
        }

        public void SetHasAgreedTerms(bool hasAgreedTerms)
        {
            _hasAgreedTerms.Set(hasAgreedTerms);
            _repository.SetHasAgreedTerms(hasAgreedTerms);
        }

        private readonly CachedValue<bool> _hasAgreedTerms = new CachedValue<bool>();

        public bool GetTokenNeedsRefresh()
        {
            if (!_tokenNeedsRefresh.HasLoaded)
            {
                // Same read-once rule. After the first call, a refresh flag changed in the store
                // by other code is not reflected here for the life of this object.
                _tokenNeedsRefresh.Set(_repository.GetTokenNeedsRefresh());
            }
            return _tokenNeedsRefresh.Get();
        }

        public void SetTokenNeedsRefresh(bool tokenNeedsRefresh)
        {
            _tokenNeedsRefresh.Set(tokenNeedsRefresh);
            // The store receives the same value that was just cached, so the two copies agree
            // unless this call throws.
            _repository.SetTokenNeedsRefresh(tokenNeedsRefresh);
        }

        private readonly CachedValue<bool> _tokenNeedsRefresh = new CachedValue<bool>();

        public int GetSupportedPlatformNumber()
        {
            if (!_supportedPlatformNumber.HasLoaded)
            {
                _supportedPlatformNumber.Set(_repository.GetSupportedPlatformNumber());
            }
            return _supportedPlatformNumber.Get();
        }

        public void SetSupportedPlatformNumber(int supportedPlatformNumber)
        {
            _supportedPlatformNumber.Set(supportedPlatformNumber);
            _repository.SetSupportedPlatformNumber(supportedPlatformNumber);
        }

        private readonly CachedValue<int> _supportedPlatformNumber = new CachedValue<int>();

        public long GetTimeLastAuthenticated()
        {
            // A stored 0 would equal default(long), so the HasLoaded flag rather than the value
            // decides whether the store is read.
            if (!_TimeLastAuthenticated.HasLoaded)
            {
                _TimeLastAuthenticated.Set(_repository.GetTimeLastAuthenticated());
            }
            return _TimeLastAuthenticated.Get();
        }

        public void SetTimeLastAuthenticated(long timeLastAuthenticated)
        {
            _TimeLastAuthenticated.Set(timeLastAuthenticated);
            _repository.SetTimeLastAuthenticated(timeLastAuthenticated);
        }

        private readonly CachedValue<long> _TimeLastAuthenticated = new CachedValue<long>();


        public string GetGcmSenderId()
        {
            if (!_gcmSenderId.HasLoaded)
            {
                // This layer neither trims nor validates the string. The getter returns what the
                // store gave, unchanged, and the setter passes the caller's text through
                // unchanged.
                _gcmSenderId.Set(_repository.GetGcmSenderId());
            }
            return _gcmSenderId.Get();
        }

        public void SetGcmSenderId(string gcmSenderId)
        {
            _gcmSenderId.Set(gcmSenderId);
            _repository.SetGcmSenderId(gcmSenderId);
        }

        private readonly CachedValue<string> _gcmSenderId = new CachedValue<string>();

        public bool GetDontShowPatientFromPrivateGroupAlert()
        {
            if (!_dontShowPatientFromPrivateGroupAlert.HasLoaded)
            {
                _dontShowPatientFromPrivateGroupAlert.Set(_repository.GetDontShowPatientFromPrivateGroupAlert());
            }
            return _dontShowPatientFromPrivateGroupAlert.Get();
        }

        public void SetDontShowPatientFromPrivateGroupAlert(bool dontShowPatientFromPrivateGroupAlert)
        {
            _dontShowPatientFromPrivateGroupAlert.Set(dontShowPatientFromPrivateGroupAlert);
            _repository.SetDontShowPatientFromPrivateGroupAlert(dontShowPatientFromPrivateGroupAlert);
        }

        private readonly CachedValue<bool> _dontShowPatientFromPrivateGroupAlert = new CachedValue<bool>();

        public string GetInitializedNetworks()
        {
            if (!_initializedNetworks.HasLoaded)
            {
                // The value is one string. This cache holds the raw text and does no parsing of
                // it.
                _initializedNetworks.Set(_repository.GetInitializedNetworks());
            }
            return _initializedNetworks.Get();
        }

        public void SetInitializedNetworks(string initializedNetworks)
        {
            _initializedNetworks.Set(initializedNetworks);
            _repository.SetInitializedNetworks(initializedNetworks);
        }

        private readonly CachedValue<string> _initializedNetworks = new CachedValue<string>();

        public bool GetCanSupportLargeArrays()
        {
            if (!_canSupportLargeArrays.HasLoaded)
            {
                _canSupportLargeArrays.Set(_repository.GetCanSupportLargeArrays());
            }
            return _canSupportLargeArrays.Get();
        }

        public void SetCanSupportLargeArrays(bool canSupportLargeArrays)
        {
            _canSupportLargeArrays.Set(canSupportLargeArrays);
            _repository.SetCanSupportLargeArrays(canSupportLargeArrays);
        }

        private readonly CachedValue<bool> _canSupportLargeArrays = new CachedValue<bool>();

        public string GetOnCallNetworkList()
        {
            if (!_onCallNetworkList.HasLoaded)
            {
                // Every caller of this instance shares the same cached text, so a caller that
                // parses it gets the same string each time until SetOnCallNetworkList replaces it.
                _onCallNetworkList.Set(_repository.GetOnCallNetworkList());
            }
            return _onCallNetworkList.Get();
        }

        public void SetOnCallNetworkList(string onCallNetworkList)
        {
            _onCallNetworkList.Set(onCallNetworkList);
            _repository.SetOnCallNetworkList(onCallNetworkList);
        }

        private readonly CachedValue<string> _onCallNetworkList = new CachedValue<string>();

        public bool GetHideSystemMessages()
        {
            if (!_hideSystemMessages.HasLoaded)
            {
                _hideSystemMessages.Set(_repository.GetHideSystemMessages());
            }
            return _hideSystemMessages.Get();
        }

        public void SetHideSystemMessages(bool hideSystemMessages)
        {
            _hideSystemMessages.Set(hideSystemMessages);
            _repository.SetHideSystemMessages(hideSystemMessages);
        }

        private readonly CachedValue<bool> _hideSystemMessages = new CachedValue<bool>();

        public bool GetDisplay12HourClock()
        {
            if (!_display12HourClock.HasLoaded)
            {
                // As with every getter here, the first call may read the store on the calling
                // thread. Later calls are plain field reads.
                _display12HourClock.Set(_repository.GetDisplay12HourClock());
            }
            return _display12HourClock.Get();
        }

        public void SetDisplay12HourClock(bool display12HourClock)
        {
            _display12HourClock.Set(display12HourClock);
            _repository.SetDisplay12HourClock(display12HourClock);
        }

        private readonly CachedValue<bool> _display12HourClock = new CachedValue<bool>();

        public bool GetShowUnreadMessageCount()
        {
            if (!_showUnreadMessageCount.HasLoaded)
            {
                _showUnreadMessageCount.Set(_repository.GetShowUnreadMessageCount());
            }
            return _showUnreadMessageCount.Get();
        }

        public void SetShowUnreadMessageCount(bool showUnreadMessageCount)
        {
            _showUnreadMessageCount.Set(showUnreadMessageCount);
            _repository.SetShowUnreadMessageCount(showUnreadMessageCount);
        }

        private readonly CachedValue<bool> _showUnreadMessageCount = new CachedValue<bool>();

        public bool GetMutePatientsOpenedByMe()
        {
            if (!_mutePatientsOpenedByMe.HasLoaded)
            {
                _mutePatientsOpenedByMe.Set(_repository.GetMutePatientsOpenedByMe());
            }
            return _mutePatientsOpenedByMe.Get();
        }

        public void SetMutePatientsOpenedByMe(bool mutePatientsOpenedByMe)
        {
            _mutePatientsOpenedByMe.Set(mutePatientsOpenedByMe);
            _repository.SetMutePatientsOpenedByMe(mutePatientsOpenedByMe);
        }

        private readonly CachedValue<bool> _mutePatientsOpenedByMe = new CachedValue<bool>();

        public bool GetMutePatientsOpenedByOthers()
        {
            if (!_mutePatientsOpenedByOthers.HasLoaded)
            {
                _mutePatientsOpenedByOthers.Set(_repository.GetMutePatientsOpenedByOthers());
            }
            return _mutePatientsOpenedByOthers.Get();
        }

        public void SetMutePatientsOpenedByOthers(bool mutePatientsOpenedByOthers)
        {
            _mutePatientsOpenedByOthers.Set(mutePatientsOpenedByOthers);
            _repository.SetMutePatientsOpenedByOthers(mutePatientsOpenedByOthers);
        }

        private readonly CachedValue<bool> _mutePatientsOpenedByOthers = new CachedValue<bool>();

        public bool GetMutePrivateGroupsOpenedByOthers()
        {
            if (!_mutePrivateGroupsOpenedByOthers.HasLoaded)
            {
                _mutePrivateGroupsOpenedByOthers.Set(_repository.GetMutePrivateGroupsOpenedByOthers());
            }
            return _mutePrivateGroupsOpenedByOthers.Get();
        }

        public void SetMutePrivateGroupsOpenedByOthers(bool mutePrivateGroupsOpenedByOthers)
        {
            _mutePrivateGroupsOpenedByOthers.Set(mutePrivateGroupsOpenedByOthers);
            _repository.SetMutePrivateGroupsOpenedByOthers(mutePrivateGroupsOpenedByOthers);
        }

        private readonly CachedValue<bool> _mutePrivateGroupsOpenedByOthers = new CachedValue<bool>();

        public bool GetMutePrivateGroupsOpenedByMe()
        {
            if (!_mutePrivateGroupsOpenedByMe.HasLoaded)
            {
                // Each of the four Mute flags has its own CachedValue, so loading one does not
                // load the others. Each flag costs one store read on its first get.
                _mutePrivateGroupsOpenedByMe.Set(_repository.GetMutePrivateGroupsOpenedByMe());
            }
            return _mutePrivateGroupsOpenedByMe.Get();
        }

        public void SetMutePrivateGroupsOpenedByMe(bool mutePrivateGroupsOpenedByMe)
        {
            _mutePrivateGroupsOpenedByMe.Set(mutePrivateGroupsOpenedByMe);
            _repository.SetMutePrivateGroupsOpenedByMe(mutePrivateGroupsOpenedByMe);
        }

        private readonly CachedValue<bool> _mutePrivateGroupsOpenedByMe = new CachedValue<bool>();

        public string GetMuteSettingsEndpoint()
        {
            if (!_muteSettingsEndpoint.HasLoaded)
            {
                _muteSettingsEndpoint.Set(_repository.GetMuteSettingsEndpoint());
            }
            return _muteSettingsEndpoint.Get();
        }

        public void SetMuteSettingsEndpoint(string muteSettingsEndpoint)
        {
            _muteSettingsEndpoint.Set(muteSettingsEndpoint);
            _repository.SetMuteSettingsEndpoint(muteSettingsEndpoint);
        }

        /// <summary>
        /// The endpoint string is cached like any other setting. A change written to the store
        /// elsewhere reaches this instance only through SetMuteSettingsEndpoint called on it.
        /// </summary>
        private readonly CachedValue<string> _muteSettingsEndpoint = new CachedValue<string>();

        public bool GetSilentMode()
        {
            if (!_silentMode.HasLoaded)
            {
                // Once read, the cached value changes only when SetSilentMode is called on this
                // instance.
                _silentMode.Set(_repository.GetSilentMode());
            }
            return _silentMode.Get();
        }

        public void SetSilentMode(bool silentMode)
        {
            _silentMode.Set(silentMode);
            _repository.SetSilentMode(silentMode);
        }

        private readonly CachedValue<bool> _silentMode = new CachedValue<bool>();

        public bool GetHasShownCheckNotifications()
        {
            if (!_HasShownCheckNotifications.HasLoaded)
            {
                _HasShownCheckNotifications.Set(_repository.GetHasShownCheckNotifications());
            }
            return _HasShownCheckNotifications.Get();
        }

        public void SetHasShownCheckNotifications(bool hasShownCheckNotifications)
        {
            _HasShownCheckNotifications.Set(hasShownCheckNotifications);
            _repository.SetHasShownCheckNotifications(hasShownCheckNotifications);
        }

        private readonly CachedValue<bool> _HasShownCheckNotifications = new CachedValue<bool>();

        public string GetHomeNetwork()
        {
            if (!_homeNetwork.HasLoaded)
            {
                _homeNetwork.Set(_repository.GetHomeNetwork());
            }
            return _homeNetwork.Get();
        }

        public void SetHomeNetwork(string homeNetwork)
        {
            _homeNetwork.Set(homeNetwork);
            _repository.SetHomeNetwork(homeNetwork);
        }

        private readonly CachedValue<string> _homeNetwork = new CachedValue<string>();

        public string GetLastLoginHash()
        {
            if (!_lastLoginHash.HasLoaded)
            {
                // The stored text is returned as is; this layer computes nothing from it.
                _lastLoginHash.Set(_repository.GetLastLoginHash());
            }
            return _lastLoginHash.Get();
        }

        public void SetLastLoginHash(string lastLoginHash)
        {
            _lastLoginHash.Set(lastLoginHash);
            _repository.SetLastLoginHash(lastLoginHash);
        }

        private readonly CachedValue<string> _lastLoginHash = new CachedValue<string>();

        public string GetLastAuthResponse()
        {
            if (!_lastAuthResponse.HasLoaded)
            {
                // After ClearLastAuthResponse has run, this returns "" from the cache and does not
                // ask the store what the clear left behind.
                _lastAuthResponse.Set(_repository.GetLastAuthResponse());
            }
            return _lastAuthResponse.Get();
        }

        public void SetLastAuthResponse(string lastAuthResponse)
        {
            _lastAuthResponse.Set(lastAuthResponse);
            _repository.SetLastAuthResponse(lastAuthResponse);
        }

        public void ClearLastAuthResponse()
        {
            // The cache is set to an empty string, not null, while the store is cleared through
            // its own method. Afterwards GetLastAuthResponse returns "" even if the store's
            // cleared value differs. As in the setters, the cache is written first and the store
            // second.
            _lastAuthResponse.Set("");
            _repository.ClearLastAuthResponse();
        }

        private readonly CachedValue<string> _lastAuthResponse = new CachedValue<string>();

        public string GetUserProfile()
        {
            if (!_userProfile.HasLoaded)
            {
                _userProfile.Set(_repository.GetUserProfile());
            }
            return _userProfile.Get();
        }

        public void SetUserProfile(string userProfile)
        {
            _userProfile.Set(userProfile);
            _repository.SetUserProfile(userProfile);
        }

        private readonly CachedValue<string> _userProfile = new CachedValue<string>();

        public string GetCurrentVersion()
        {
            if (!_currentVersion.HasLoaded)
            {
                _currentVersion.Set(_repository.GetCurrentVersion());
            }
            return _currentVersion.Get();
        }

        public void SetCurrentVersion(string AppVersion)
        {
            _currentVersion.Set(AppVersion);
            _repository.SetCurrentVersion(AppVersion);
        }

        private readonly CachedValue<string> _currentVersion = new CachedValue<string>();

        public DateTime GetLastRegisteredDeviceTokenUpload()
        {
            if (!_lastRegisteredDeviceTokenUpload.HasLoaded)
            {
                // For DateTime the unloaded default is DateTime.MinValue, but it is never returned
                // by itself because the store is read first. A MinValue seen by callers came from
                // the store or from a setter.
                _lastRegisteredDeviceTokenUpload.Set(_repository.GetLastRegisteredDeviceTokenUpload());
            }
            return _lastRegisteredDeviceTokenUpload.Get();
        }

        public void SetLastRegisteredDeviceTokenUpload(DateTime lastRegisteredDeviceTokenUpload)
        {
            _lastRegisteredDeviceTokenUpload.Set(lastRegisteredDeviceTokenUpload);
            _repository.SetLastRegisteredDeviceTokenUpload(lastRegisteredDeviceTokenUpload);
        }

        /// <summary>
        /// DateTime is a value type, so Set keeps its own copy. Later changes to the caller's
        /// variable cannot affect the cached value.
        /// </summary>
        private readonly CachedValue<DateTime> _lastRegisteredDeviceTokenUpload = new CachedValue<DateTime>();


        public int GetSendMessageMethod()
        {
            if (!_sendMessageMethod.HasLoaded)
            {
                // The int is cached like the retry limit. Its meaning is not interpreted at this
                // layer.
                _sendMessageMethod.Set(_repository.GetSendMessageMethod());
            }
            return _sendMessageMethod.Get();
        }

        public void SetSendMessageMethod(int sendMessageMethod)
        {
            _sendMessageMethod.Set(sendMessageMethod);
            _repository.SetSendMessageMethod(sendMessageMethod);
        }

        private readonly CachedValue<int> _sendMessageMethod = new CachedValue<int>();

        public bool GetMentionsConfigured()
        {
            if (!_MentionsConfigured.HasLoaded)
            {
                _MentionsConfigured.Set(_repository.GetMentionsConfigured());
            }
            return _MentionsConfigured.Get();
        }

        public void SetMentionsConfigured(bool mentionsConfigured)
        {
            _MentionsConfigured.Set(mentionsConfigured);
            _repository.SetMentionsConfigured(mentionsConfigured);
        }

        private readonly CachedValue<bool> _MentionsConfigured = new CachedValue<bool>();

        /// <summary>
        /// Holds one setting and whether it has been filled. There is no reset, so once HasLoaded
        /// is true only Set can change the value, for the life of the outer object.
        /// </summary>
        private class CachedValue<T>
        {
            private bool _hasLoaded;
            private T _value;
            public bool HasLoaded => _hasLoaded;

            /// <summary>
            /// Any value, null included, flips HasLoaded to true. A setter that passes null
            /// therefore also stops the next getter from reading the store.
            /// </summary>
            public void Set(T value)
            {
                _value = value;
                _hasLoaded = true;
            }

            public T Get()
            {
                // Before any Set this returns default(T): null, false, 0 or DateTime.MinValue.
                // Every getter in the outer class calls Set first when HasLoaded is false, so that
                // default never reaches a caller.
                return _value;
            }
        }
    }
}
