/*
 * Keeps everything in two private preferences files. Credentials and ordinary entries go in one
 * file, large entries in the other. The credentials are a serialized KeyChainAccount under the
 * same key, with the same token property, as in AndroidKeychainStore, so both stores hold them in
 * one format. Every write is committed before the method returns.
 */
using System.Collections.Generic;
using Android.Content;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>
    /// The fallback of AndroidUserTokenStoreWithFailover, and the only home of the large entries:
    /// the app's private shared preferences. The credentials are one KeyChainAccount, as in the
    /// keychain store; large entries have a preferences file of their own.
    /// </summary>
    public class AndroidSharedPreferencesUserTokenStore : UserTokenStore
    {
        private const string PreferencesName = "Lanveria";
        private const string LargePreferencesName = "LanveriaLarge";
        private const string AccountKey = "Lanveria.Account";
        private const string TokenProperty = "token";

        /// <summary>
        /// Fetched anew on each use. Android hands back the same preferences object for a given
        /// name within a process.
        /// </summary>
        private static ISharedPreferences Preferences =>
            Android.App.Application.Context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);

        private static ISharedPreferences LargePreferences =>
            Android.App.Application.Context.GetSharedPreferences(LargePreferencesName, FileCreationMode.Private);

        public string GetPassword()
        {
            var account = GetAccount();
            if (account == null)
            {
                return null;
            }

            // An account without a token property gives null, because TryGetValue sets the out
            // value to its default.
            account.Properties.TryGetValue(TokenProperty, out var token);
            return token;
        }

        public string GetUsername()
        {
            return GetAccount()?.Username;
        }

        public void DeleteCredentials()
        {
            DeleteEntry(AccountKey);
        }

        public void SaveToken(string userId, string token)
        {
            var account = new KeyChainAccount(userId, new Dictionary<string, string> { { TokenProperty, token } });
            SaveEntry(AccountKey, account.Serialize());
        }

        public void SaveEntry(string key, string value)
        {
            // Commit writes to disk synchronously before returning; its success flag is not
            // checked.
            Preferences.Edit().PutString(key, value).Commit();
        }

        public string GetEntry(string key)
        {
            // Gives null for a key that was never saved or has been deleted.
            return Preferences.GetString(key, null);
        }

        public void DeleteEntry(string key)
        {
            // Removing a key that is not there leaves the file unchanged.
            Preferences.Edit().Remove(key).Commit();
        }

        public void SaveLargeEntry(string key, string value)
        {
            LargePreferences.Edit().PutString(key, value).Commit();
        }

        public string GetLargeEntry(string key)
        {
            return LargePreferences.GetString(key, null);
        }

        public void DeleteLargeEntry(string key)
        {
            LargePreferences.Edit().Remove(key).Commit();
        }

        public bool HasLargeEntry(string key)
        {
            // True whenever the key is present, even if its stored value is null.
            return LargePreferences.Contains(key);
        }

        private KeyChainAccount GetAccount()
        {
            var serialized = GetEntry(AccountKey);
            return serialized == null ? null : KeyChainAccount.Deserialize(serialized);
        }
    }
}
