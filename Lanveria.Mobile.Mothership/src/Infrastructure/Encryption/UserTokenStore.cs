/*
 * Declares a credential and key-value store with separate method sets for plain and large entries;
 * only large entries have an existence check, HasLargeEntry.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public interface UserTokenStore
    {
        string GetPassword();

        string GetUsername();

        void DeleteCredentials();

        void SaveToken(string userId, string token);

        void SaveEntry(string key, string value);

        string GetEntry(string key);

        void DeleteEntry(string key);

        void SaveLargeEntry(string key, string value);

        string GetLargeEntry(string key);

        void DeleteLargeEntry(string key);

        bool HasLargeEntry(string key);
    }
}
