/*
 * Declares a settings store of paired getters and setters, one pair per app setting, such as
 * device push tokens, terms agreement, mute and display options, the home network and the last
 * authentication response. Values are plain strings, ints, longs, bools or DateTime, so any list
 * or structured value must be encoded by the caller. ClearLastAuthResponse is the only member that
 * clears a setting rather than overwriting it.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.Config
{
    public interface AppConfigRepository
    {
        string GetApiVersion();

        void SetApiVersion(string userToken);

        /// <summary>
        /// Returns a plain int, so an unset limit cannot be told apart from whatever default the
        /// implementation returns.
        /// </summary>
        int GetMessageRetryLimit();

        void SetMessageRetryLimit(int count);

        string GetDevicePushToken();

        void SetDevicePushToken(string devicePushToken);

        string GetDeviceOsType();

        void SetDeviceOsType(string deviceOsType);

        string GetLastRegisteredVersionForNotifications();

        void SetLastRegisteredVersionForNotifications(string lastRegisteredVersionForNotifications);

        string GetLastRegisteredDeviceToken();

        void SetLastRegisteredDeviceToken(string lastRegisteredDeviceToken);

        /// <summary>
        /// Bool getters like this one cannot signal that a value was never set; callers see only
        /// true or false.
        /// </summary>
        bool GetHasAgreedTerms();

        void SetHasAgreedTerms(bool hasAgreedTerms);

        bool GetTokenNeedsRefresh();

        void SetTokenNeedsRefresh(bool tokenNeedsRefresh);

        int GetSupportedPlatformNumber();

        void SetSupportedPlatformNumber(int supportedPlatformNumber);

        string GetGcmSenderId();

        void SetGcmSenderId(string gcmSenderId);

        bool GetDontShowPatientFromPrivateGroupAlert();

        void SetDontShowPatientFromPrivateGroupAlert(bool dontShowPatientFromPrivateGroupAlert);

        /// <summary>
        /// Takes and returns a single string, so the plural content must be packed into one string
        /// by callers.
        /// </summary>
        string GetInitializedNetworks();

        void SetInitializedNetworks(string initializedNetworks);

        /// <summary>
        /// The time is a long here, while the device token upload time below is a DateTime.
        /// </summary>
        long GetTimeLastAuthenticated();

        void SetTimeLastAuthenticated(long timeLastAuthenticated);

        bool GetCanSupportLargeArrays();

        void SetCanSupportLargeArrays(bool canSupportLargeArrays);

        string GetOnCallNetworkList();

        void SetOnCallNetworkList(string onCallNetworkList);

        bool GetHideSystemMessages();

        void SetHideSystemMessages(bool hideSystemMessages);

        bool GetDisplay12HourClock();

        void SetDisplay12HourClock(bool display12HourClock);

        bool GetShowUnreadMessageCount();

        void SetShowUnreadMessageCount(bool showUnreadMessageCount);

        bool GetMutePatientsOpenedByMe();

        void SetMutePatientsOpenedByMe(bool mutePatientsOpenedByMe);

        bool GetMutePatientsOpenedByOthers();

        void SetMutePatientsOpenedByOthers(bool mutePatientsOpenedByOthers);

        bool GetMutePrivateGroupsOpenedByOthers();

        void SetMutePrivateGroupsOpenedByOthers(bool mutePrivateGroupsOpenedByOthers);

        bool GetMutePrivateGroupsOpenedByMe();

        void SetMutePrivateGroupsOpenedByMe(bool mutePrivateGroupsOpenedByMe);

        bool GetSilentMode();

        void SetSilentMode(bool silentMode);

        bool GetHasShownCheckNotifications();

        void SetHasShownCheckNotifications(bool hasShownCheckNotifications);

        string GetHomeNetwork();

        void SetHomeNetwork(string homeNetwork);

        string GetLastLoginHash();

        void SetLastLoginHash(string lastLoginHash);

        string GetLastAuthResponse();

        void SetLastAuthResponse(string LastAuthResponse);

        void ClearLastAuthResponse();

        string GetUserProfile();

        void SetUserProfile(string userProfile);

        string GetCurrentVersion();

        void SetCurrentVersion(string AppVersion);

        /// <summary>
        /// DateTime is non-nullable, so a never-set upload time must still come back as some
        /// DateTime value.
        /// </summary>
        DateTime GetLastRegisteredDeviceTokenUpload();

        void SetLastRegisteredDeviceTokenUpload(DateTime lastRegisteredDeviceToken);

        int GetSendMessageMethod();

        void SetSendMessageMethod(int sendMessageMethod);

        bool GetMentionsConfigured();

        void SetMentionsConfigured(bool mentionsConfigured);
    }
}
