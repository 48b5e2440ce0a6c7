/*
 * Persists app settings as string key/value rows of AppConfigRecord, one row per setting, through
 * the database connection inherited from SqlRepositoryBase. Each public setter turns its typed
 * argument into a string and calls InsertOrUpdate, which either updates the existing row for that
 * key or inserts a new one. Each getter calls Get and parses the stored string back into its type.
 * Keys are the names of the private SettingName members, and both helpers hold the shared
 * _syncroot lock while using the connection. Database errors are logged and swallowed, so reading
 * a missing, failed or unparseable setting yields null, false or 0 instead of throwing.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Helpers;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Ninject;

namespace Lanveria.Mobile.Mothership.Infrastructure.Config
{
    /// <summary>
    /// Rows differ only by their Key string, so this one class serves every setting without needing
    /// a column per setting.
    /// </summary>
    public class AppConfigSqlRepository : SqlRepositoryBase<AppConfigRecord>, AppConfigRepository
    {
        /// <summary>
        /// The connection goes to the base class, which exposes it here as _connection along with
        /// the _syncroot lock object used by the helpers.
        /// </summary>
        public AppConfigSqlRepository(IDatabaseConnection connection) : base(connection) { }


        #region Helpers

        /// <summary>
        /// Each member's name, produced by ToString, is the Key written to the database. Renaming a
        /// member changes which row it reads and leaves rows written under the old name
        /// unreachable. Adding or reordering members does not change any key, because inserted rows
        /// carry the name rather than the numeric value.
        /// </summary>
        enum SettingName
        {
            ApiVersion,
            MessageRetryLimit,
            DevicePushToken,
            DeviceOsType,
            LastRegisteredVersionForNotifications,
            LastRegisteredDeviceToken,
            HasAgreedTerms,
            TokenNeedsRefresh,
            SupportedPlatformNumber,
            GcmSenderId,
            DontShowPatientFromPrivateGroupAlert,
            InitializedNetworks,
            TimeLastAuthenticated,
            CanSupportLargeArrays,
            OnCallNetworkList,
            HideSystemMessages,
            MutePatientsOpenedByMe,
            MutePatientsOpenedByOthers,
            MuteSettingsEndpoint,
            MutePrivateGroupsOpenedByOthers,
            MutePrivateGroupsOpenedByMe,
            SilentMode,
            HasShownCheckNotifications,
            HomeNetwork,
            LastLoginHash,
            LastAuthResponse,
            LastRegisteredDeviceTokenUpload,
            UserProfile,
            CurrentVersion,
            Display12HourClock,
            SendMessageMethod,
            ShowUnreadMessageCount,
            MentionsConfigured
        };

        /// <summary>
        /// Upserts a setting: it looks the key up with Get and, if a row exists, changes its Value
        /// and updates it; otherwise it builds a new record named after the key and inserts it. It
        /// returns the saved record, or null after logging when the connection throws.
        /// </summary>
        private AppConfigRecord InsertOrUpdate(SettingName key, string value)
        {
            try
            {
                // The lock is held across both the lookup and the write, so two threads going
                // through it cannot both see no row and both insert. Get takes the same lock
                // again, which is allowed because a C# lock is re-entrant on the thread that
                // already holds it.
                lock (_syncroot)
                {
                    // Get returns null both when there is no row and when the lookup throws, so a
                    // failed lookup also falls through to the insert branch.
                    if (Get(key) is AppConfigRecord record)
                    {
                        record.Value = value;
                        _connection.Update(record);
                    }
                    else
                    {
                        // The key is the enum member's name; for example, SettingName.SilentMode
                        // is stored as "SilentMode".
                        record = new AppConfigRecord {Key = key.ToString(), Value = value};
                        _connection.Insert(record);
                    }

                    return record;
                }
            }
            catch (Exception ex)
            {
                // Only the exception is logged and the caller gets null. Every public setter
                // ignores that return value, so callers of this class never learn that a write
                // failed.
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the record whose Key matches the setting's name, or null if the query throws.
        /// Whatever Find returns for an absent key is passed through unchanged, and the getters
        /// read a null record as an unset value through ?.Value.
        /// </summary>
        private AppConfigRecord Get(SettingName key)
        {
            try
            {
                lock (_syncroot)
                {
                    // The name is computed outside the lambda so the predicate compares Key
                    // against a plain captured string.
                    var forDatabase = key.ToString();
                    return _connection.Find<AppConfigRecord>(record => record.Key == forDatabase);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Any exception from the lookup or the delete is logged and swallowed, so callers never
        /// see a failure here.
        /// </summary>
        private void Delete(SettingName key)
        {
            try
            {
                Get(key);
                _connection.Delete<AppConfigRecord>(key);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        #endregion


        public string GetApiVersion()
        {
            // Returns null when the setting was never stored or could not be read.
            return Get(SettingName.ApiVersion)?.Value;
        }

        public void SetApiVersion(string apiVersion)
        {
            InsertOrUpdate(SettingName.ApiVersion, apiVersion);
        }

        public int GetMessageRetryLimit()
        {
            // TryParse leaves value at 0 when the input is null (no row) or is not an integer. An
            // unset retry limit therefore reads as 0.
            int.TryParse(Get(SettingName.MessageRetryLimit)?.Value, out var value);
            return value;
        }

        public void SetMessageRetryLimit(int count)
        {
            InsertOrUpdate(SettingName.MessageRetryLimit, count.ToString());
        }

        public string GetDevicePushToken()
        {
            return Get(SettingName.DevicePushToken)?.Value;
        }

        public void SetDevicePushToken(string devicePushToken)
        {
            InsertOrUpdate(SettingName.DevicePushToken, devicePushToken);
        }

        public string GetDeviceOsType()
        {
            return Get(SettingName.DeviceOsType)?.Value;
        }

        public void SetDeviceOsType(string deviceType)
        {
            InsertOrUpdate(SettingName.DeviceOsType, deviceType);
        }

        public string GetLastRegisteredVersionForNotifications()
        {
            return Get(SettingName.LastRegisteredVersionForNotifications)?.Value;
        }

        public void SetLastRegisteredVersionForNotifications(string lastRegisteredVersionForNotifications)
        {
            InsertOrUpdate(SettingName.LastRegisteredVersionForNotifications, lastRegisteredVersionForNotifications);
        }

        public string GetLastRegisteredDeviceToken() => Get(SettingName.LastRegisteredDeviceToken)?.Value;

        public void SetLastRegisteredDeviceToken(string lastRegisteredDeviceToken)
        {
            InsertOrUpdate(SettingName.LastRegisteredDeviceToken, lastRegisteredDeviceToken);
        }

        public bool GetHasAgreedTerms()
        {
            // Setters store the output of bool.ToString(), either "True" or "False", which
            // bool.TryParse reads back. A missing row or any other text yields false, so the terms
            // read as not agreed until SetHasAgreedTerms(true) has stored "True".
            bool.TryParse(Get(SettingName.HasAgreedTerms)?.Value, out var value);
            return value;
        }

        public void SetHasAgreedTerms(bool hasAgreedTerms)
        {
            InsertOrUpdate(SettingName.HasAgreedTerms, hasAgreedTerms.ToString());
        }

        public bool GetTokenNeedsRefresh()
        {
            bool.TryParse(Get(SettingName.TokenNeedsRefresh)?.Value, out var value);
            return value;
        }

        public void SetTokenNeedsRefresh(bool tokenNeedsRefresh)
        {
            InsertOrUpdate(SettingName.TokenNeedsRefresh, tokenNeedsRefresh.ToString());
        }

        public int GetSupportedPlatformNumber()
        {
            int.TryParse(Get(SettingName.SupportedPlatformNumber)?.Value, out var value);
            return value;
        }

        public void SetSupportedPlatformNumber(int supportedPlatformNumber)
        {
            InsertOrUpdate(SettingName.SupportedPlatformNumber, supportedPlatformNumber.ToString());
        }

        public string GetGcmSenderId()
        {
            return Get(SettingName.GcmSenderId)?.Value;
        }

        public void SetGcmSenderId(string gcmSenderId)
        {
            InsertOrUpdate(SettingName.GcmSenderId, gcmSenderId);
        }

        public void SetDontShowPatientFromPrivateGroupAlert(bool dontShowPatientFromPrivateGroupAlert)
        {
            InsertOrUpdate(SettingName.DontShowPatientFromPrivateGroupAlert, dontShowPatientFromPrivateGroupAlert.ToString());
        }

        public bool GetDontShowPatientFromPrivateGroupAlert()
        {
            bool.TryParse(Get(SettingName.DontShowPatientFromPrivateGroupAlert)?.Value, out var value);
            return value;
        }

        public string GetInitializedNetworks()
        {
            return Get(SettingName.InitializedNetworks)?.Value;
        }

        public void SetInitializedNetworks(string initializedNetworks)
        {
            InsertOrUpdate(SettingName.InitializedNetworks, initializedNetworks);
        }

        public long GetTimeLastAuthenticated()
        {
            // The value is stored as the decimal text of the long. A missing row or text that is
            // not a number reads back as 0.
            long.TryParse(Get(SettingName.TimeLastAuthenticated)?.Value, out var value);
            return value;
        }

        public void SetTimeLastAuthenticated(long timeLastAuthenticated)
        {
            InsertOrUpdate(SettingName.TimeLastAuthenticated, timeLastAuthenticated.ToString());
        }

        public bool GetCanSupportLargeArrays()
        {
            bool.TryParse(Get(SettingName.CanSupportLargeArrays)?.Value, out var value);
            return value;
        }

        public void SetCanSupportLargeArrays(bool canSupportLargeArrays)
        {
            InsertOrUpdate(SettingName.CanSupportLargeArrays, canSupportLargeArrays.ToString());
        }

        public string GetOnCallNetworkList()
        {
            return Get(SettingName.OnCallNetworkList)?.Value;
        }

        public void SetOnCallNetworkList(string onCallNetworkList)
        {
            InsertOrUpdate(SettingName.OnCallNetworkList, onCallNetworkList);
        }

        public bool GetHideSystemMessages()
        {
            bool.TryParse(Get(SettingName.HideSystemMessages)?.Value, out var value);
            return value;
        }

        public void SetHideSystemMessages(bool hideSystemMessages)
        {
            InsertOrUpdate(SettingName.HideSystemMessages, hideSystemMessages.ToString());
        }

        public bool GetDisplay12HourClock()
        {
            bool.TryParse(Get(SettingName.Display12HourClock)?.Value, out var value);
            return value;
        }

        public void SetDisplay12HourClock(bool display12HourClock)
        {
            InsertOrUpdate(SettingName.Display12HourClock, display12HourClock.ToString());
        }

        public bool GetShowUnreadMessageCount()
        {
            bool.TryParse(Get(SettingName.ShowUnreadMessageCount)?.Value, out var value);
            return value;
        }

        public void SetShowUnreadMessageCount(bool showUnreadMessageCount)
        {
            InsertOrUpdate(SettingName.ShowUnreadMessageCount, showUnreadMessageCount.ToString());
        }

        public void SetMutePatientsOpenedByMe(bool mutePatientsOpenedByMe)
        {
            InsertOrUpdate(SettingName.MutePatientsOpenedByMe, mutePatientsOpenedByMe.ToString());
        }

        public bool GetMutePatientsOpenedByMe()
        {
            bool.TryParse(Get(SettingName.MutePatientsOpenedByMe)?.Value, out var value);
            return value;
        }

        public void SetMutePatientsOpenedByOthers(bool mutePatientsOpenedByOthers)
        {
            InsertOrUpdate(SettingName.MutePatientsOpenedByOthers, mutePatientsOpenedByOthers.ToString());
        }

        public bool GetMutePatientsOpenedByOthers()
        {
            bool.TryParse(Get(SettingName.MutePatientsOpenedByOthers)?.Value, out var value);
            return value;
        }

        public void SetMutePrivateGroupsOpenedByOthers(bool mutePrivateGroupsOpenedByOthers)
        {
            InsertOrUpdate(SettingName.MutePrivateGroupsOpenedByOthers, mutePrivateGroupsOpenedByOthers.ToString());
        }

        public bool GetMutePrivateGroupsOpenedByOthers()
        {
            bool.TryParse(Get(SettingName.MutePrivateGroupsOpenedByOthers)?.Value, out var value);
            return value;
        }

        public void SetMutePrivateGroupsOpenedByMe(bool mutePrivateGroupsOpenedByMe)
        {
            InsertOrUpdate(SettingName.MutePrivateGroupsOpenedByMe, mutePrivateGroupsOpenedByMe.ToString());
        }

        public bool GetMutePrivateGroupsOpenedByMe()
        {
            bool.TryParse(Get(SettingName.MutePrivateGroupsOpenedByMe)?.Value, out var value);
            return value;
        }

        public string GetMuteSettingsEndpoint()
        {
            return Get(SettingName.MuteSettingsEndpoint)?.Value;
        }

        public void SetMuteSettingsEndpoint(string muteSettingsEndpoint)
        {
            InsertOrUpdate(SettingName.MuteSettingsEndpoint, muteSettingsEndpoint);
        }

        public void SetSilentMode(bool silentMode)
        {
            InsertOrUpdate(SettingName.SilentMode, silentMode.ToString());
        }

        public bool GetSilentMode()
        {
            bool.TryParse(Get(SettingName.SilentMode)?.Value, out var value);
            return value;
        }

        public bool GetHasShownCheckNotifications()
        {
            bool.TryParse(Get(SettingName.HasShownCheckNotifications)?.Value, out var value);
            return value;
        }

        public void SetHasShownCheckNotifications(bool HasShownCheckNotifications)
        {
            InsertOrUpdate(SettingName.HasShownCheckNotifications, HasShownCheckNotifications.ToString());
        }

        public string GetHomeNetwork()
        {
            return Get(SettingName.HomeNetwork)?.Value;
        }

        public void SetHomeNetwork(string HomeNetwork)
        {
            InsertOrUpdate(SettingName.HomeNetwork, HomeNetwork);
        }

        public string GetLastLoginHash()
        {
            return Get(SettingName.LastLoginHash)?.Value;
        }

        public void SetLastLoginHash(string lastLoginHash)
        {
            InsertOrUpdate(SettingName.LastLoginHash, lastLoginHash);
        }

        public string GetLastAuthResponse()
        {
            return Get(SettingName.LastAuthResponse)?.Value;
        }

        public void SetLastAuthResponse(string lastAuthResponse)
        {
            InsertOrUpdate(SettingName.LastAuthResponse, lastAuthResponse);
        }

        public void ClearLastAuthResponse()
        {
            // This overwrites the value instead of removing the row, so a later
            // GetLastAuthResponse finds the row and returns what was written here rather than
            // null.
            InsertOrUpdate(SettingName.LastAuthResponse, "");
        }

        public string GetUserProfile()
        {
            return Get(SettingName.UserProfile)?.Value;
        }

        public void SetUserProfile(string userProfile)
        {
            InsertOrUpdate(SettingName.UserProfile, userProfile);
        }

        public string GetCurrentVersion()
        {
            return Get(SettingName.CurrentVersion)?.Value;
        }

        public void SetCurrentVersion(string AppVersion)
        {
            InsertOrUpdate(SettingName.CurrentVersion, AppVersion);
        }

        public DateTime GetLastRegisteredDeviceTokenUpload()
        {
            // A missing or unparseable row leaves value at 0, and that 0 is still passed to the
            // helper. The method gives no separate sign that nothing was stored; the helper
            // decides what 0 becomes.
            long.TryParse(Get(SettingName.LastRegisteredDeviceTokenUpload)?.Value, out var value);
            return DateTimeHelper.UnixTimestampToDateTimeLong(value);
        }

        public void SetLastRegisteredDeviceTokenUpload(DateTime lastRegisteredDeviceToken)
        {
            // The value is kept as the helper's long timestamp in text form, so the getter above
            // can parse it with long.TryParse and convert it back.
            var value = DateTimeHelper.DateTimeToUnixTimestampLong(lastRegisteredDeviceToken);
            InsertOrUpdate(SettingName.LastRegisteredDeviceTokenUpload, value.ToString());
        }
        
        public int GetSendMessageMethod()
        {
            // An unset or unparseable value reads as 0; what each number means is up to the
            // callers.
            int.TryParse(Get(SettingName.SendMessageMethod)?.Value, out var value);
            return value;
        }

        public void SetSendMessageMethod(int sendMessageMethod)
        {
            InsertOrUpdate(SettingName.SendMessageMethod, sendMessageMethod.ToString());
        }

        public bool GetMentionsConfigured()
        {
            // As with the other bool settings, this reads false until SetMentionsConfigured(true)
            // stores "True".
            bool.TryParse(Get(SettingName.MentionsConfigured)?.Value, out var value);
            return value;
        }

        public void SetMentionsConfigured(bool mentionsConfigured)
        {
            InsertOrUpdate(SettingName.MentionsConfigured, mentionsConfigured.ToString());
        }
    }
}
