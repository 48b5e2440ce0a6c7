/*
 * Puts the keychain store in front of the preferences store. Reads take the keychain value and
 * fall back to preferences only when it is null. Saves go to the keychain, are read back to
 * confirm, and on a mismatch or an exception are written to preferences instead, with the keychain
 * copy removed. A saved value therefore ends up in one store only. Deletes clear both stores
 * because a value may sit in either. Large entries bypass the keychain and live in preferences
 * alone.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    public class AndroidUserTokenStoreWithFailover : UserTokenStore
    {
        AndroidKeychainStore _secureStore = new AndroidKeychainStore();
        AndroidSharedPreferencesUserTokenStore _preferencesStore = new AndroidSharedPreferencesUserTokenStore();

        public string GetPassword()
        {
            try
            {
                string value = _secureStore.GetPassword();
                // AndroidKeychainStore logs its own failures and returns null, so null here means
                // either absent or unreadable, and both lead to preferences.
                if (value == null)
                {
                    value = _preferencesStore.GetPassword();
                }
                return value;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Only errors raised outside the keychain store's own handling, such as in the
                // preferences read, reach this point.
                return null;
            }
        }

        public string GetUsername()
        {
            try
            {
                string value = _secureStore.GetUsername();
                if (value == null)
                {
                    value = _preferencesStore.GetUsername();
                }
                return value;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public void DeleteCredentials()
        {
            try
            {
                _secureStore.DeleteCredentials();
                _preferencesStore.DeleteCredentials();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void SaveToken(string userId, string token)
        {
            try
            {
                _secureStore.SaveToken(userId, token);
                // The keychain store swallows save failures, so success is judged by reading the
                // account back. If SetAsync failed, the read-back gives null or the old account,
                // the user id or token differs, and the code takes the fallback.
                if ((_secureStore.GetUsername() == userId) && (_secureStore.GetPassword() == token))
                {
                    // After a good keychain save, a copy left by an earlier fallback is removed so
                    // the credentials are kept in one store only.
                    if (_preferencesStore.GetUsername() != null)
                    {
                        _preferencesStore.DeleteCredentials();
                    }

                    return;
                }
                LogManager.Error("Could not save credentials to keystore, falling back to preferences storage");

                // Preferences are written before the keychain copy is deleted. Reads check the
                // keychain first, so a stale account left there would hide the new one.
                _preferencesStore.SaveToken(userId, token);
                _secureStore.DeleteCredentials();

            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Takes the same fallback when the save throws. The keychain delete has its own
                // try, so a failing delete cannot undo the preferences write already made. An
                // exception from the preferences write itself leaves this method.
                _preferencesStore.SaveToken(userId, token);
                try
                {
                    _secureStore.DeleteCredentials();
                }
                catch (Exception deleteError)
                {
                    LogManager.Error(deleteError.Message, deleteError);
                }
            }
        }

        public void SaveEntry(string key, string value)
        {
            try
            {
                _secureStore.SaveEntry(key, value);
                // Compares string values. A null or older value read back counts as a failed save.
                if (_secureStore.GetEntry(key) != value)
                {
                    LogManager.Error("Could not save config to keystore, falling back to preferences storage");

                    _preferencesStore.SaveEntry(key, value);
                    _secureStore.DeleteEntry(key);
                }

            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                _preferencesStore.SaveEntry(key, value);
                try
                {
                    _secureStore.DeleteEntry(key);
                }
                catch (Exception deleteError)
                {
                    LogManager.Error(deleteError.Message, deleteError);
                }
            }
        }

        public string GetEntry(string key)
        {
            try
            {
                string value = _secureStore.GetEntry(key);
                if (value == null)
                {
                    value = _preferencesStore.GetEntry(key);
                }
                return value;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Both deletes run, because a fallback save may have left the value in preferences only.
        /// </summary>
        public void DeleteEntry(string key)
        {
            try
            {
                _secureStore.DeleteEntry(key);
                _preferencesStore.DeleteEntry(key);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Large entries never touch the keychain.
        /// </summary>
        public void SaveLargeEntry(string key, string value)
        {
            _preferencesStore.SaveLargeEntry(key, value);
        }

        public string GetLargeEntry(string key)
        {
            return _preferencesStore.GetLargeEntry(key);
        }

        public void DeleteLargeEntry(string key)
        {
            _preferencesStore.DeleteLargeEntry(key);
        }

        public bool HasLargeEntry(string key)
        {
            return _preferencesStore.HasLargeEntry(key);
        }
    }
}
