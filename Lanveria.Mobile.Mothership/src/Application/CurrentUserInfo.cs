/*
 * Persists the signed-in user's record as one JSON string under the "CurrentUserInfo" key in
 * Xamarin.Essentials SecureStorage, and reads, saves or removes it through three static methods.
 * SaveUserInfo writes the record and then reads it back through LoadUserInfo to confirm it. Each
 * method catches its own exceptions and logs them at debug level, so callers see null or false
 * instead of an exception.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Lanveria.Mobile.Mothership.Application
{
    public class CurrentUserInfo
    {
        public string DBKey { get; set; }
        public string UserId { get; set; }
        public string Token { get; set; }
        public string UserDetails { get; set; }

        /// <summary>
        /// JsonIgnore keeps the decoded object out of the stored JSON; only the encoded UserDetails
        /// string is serialized, the getter decodes it again on every read, and it returns null
        /// while UserDetails is null or empty.
        /// </summary>
        [JsonIgnore]
        public AuthenticationResponseMessage AuthResponse { get => string.IsNullOrEmpty(UserDetails) ? null :  UserDetails.DecodeMessage<AuthenticationResponseMessage>();  set => UserDetails = value.EncodeMessage(); }

        public static async Task<CurrentUserInfo> LoadUserInfo()
        {
            CurrentUserInfo result = null;

            try
            {
                var currentUserJson = await SecureStorage.GetAsync("CurrentUserInfo");

                if (!string.IsNullOrEmpty(currentUserJson))
                    result = JsonConvert.DeserializeObject<CurrentUserInfo>(currentUserJson);
            }
            catch(Exception e)
            {
                LogManager.Debug("Error Clearing out CurrentUsertInfo " + e.Message);
            }

            return result;
        }

        public static async Task<bool> SaveUserInfo(CurrentUserInfo currentUserInfo)
        {
            try
            {
                var currentUserJson = JsonConvert.SerializeObject(currentUserInfo);
                await SecureStorage.SetAsync("CurrentUserInfo", currentUserJson);

                var loadUserInfo = await LoadUserInfo();

                // Success means the stored value reads back and re-serializes to exactly the JSON
                // just written; a null read or any difference gives false.
                if (loadUserInfo != null && JsonConvert.SerializeObject(loadUserInfo) == currentUserJson)
                    return true;
                else
                    return false;
            }
            catch(Exception e)
            {
                LogManager.Debug("Error Saving CurrentUsertInfo " + e.Message);
            }

            return false;
        }

        public static void ClearUserInfo()
        {
            try
            {
                SecureStorage.Remove("CurrentUserInfo");
            }
            catch(Exception e)
            {
                LogManager.Debug("Error Clearing out CurrentUsertInfo " + e.Message);
            }
        }
    }
}
