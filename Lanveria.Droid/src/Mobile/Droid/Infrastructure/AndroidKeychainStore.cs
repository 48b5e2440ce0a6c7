using System;
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Helpers.Async;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Essentials;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>
    /// The first choice of AndroidUserTokenStoreWithFailover: values in the platform's secure
    /// storage (the Android keystore). The credentials are one KeyChainAccount (the user id with the
    /// token as a property); each entry is kept under its own key. Failures are logged and read as
    /// "nothing stored", so the failover can check a save by reading it back.
    /// </summary>
    public class AndroidKeychainStore
    {
        private const string AccountKey = "Lanveria.Account";
        private const string TokenProperty = "token";

        public string GetPassword()
        {
            var account = GetAccount();
            if (account == null)
            {
                return null;
            }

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
            try
            {
                AsyncHelper.RunSync(() => SecureStorage.SetAsync(key, value));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public string GetEntry(string key)
        {
            try
            {
                return AsyncHelper.RunSync(() => SecureStorage.GetAsync(key));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public void DeleteEntry(string key)
        {
            try
            {
                SecureStorage.Remove(key);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        private KeyChainAccount GetAccount()
        {
            var serialized = GetEntry(AccountKey);
            return serialized == null ? null : KeyChainAccount.Deserialize(serialized);
        }
    }
}
