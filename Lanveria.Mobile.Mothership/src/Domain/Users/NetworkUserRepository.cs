/*
 * Declares network user storage keyed by network and user id, with an int increment id usable for
 * reverse lookup, plus saving, handle lookup and listings.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public interface NetworkUserRepository
    {
        NetworkUser Get(string networkId, string userId);
        int? GetIncrementIdForUser(string networkId, string userId);
        NetworkUser GetByIncrementId(int incrementId);
        void Save(NetworkUser user);
        string GetUserHandle(string networkId, string userId);
        string GetUserHandleByUserId(string userId);
        List<NetworkUser> GetAll(string networkId);
        List<NetworkUser> GetAnyWithMissingHandleOrIdentity(string networkId);
    }
}
