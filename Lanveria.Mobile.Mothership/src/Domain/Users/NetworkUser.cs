/*
 * A user of one network whose data arrives in pieces. HandleUserJoinedNetwork fills the profile
 * (names, title, job title, speciality). HandleUserIdentifiedOnNetwork fills the public key and
 * its version. HandleNetworkUserInfo copies both parts from a server reply. Each handler
 * overwrites only its own fields, so a user can have a profile without a key, or a key without a
 * profile; HasHandle and HasIdentity report which parts are present. Apart from
 * RemovedFromNetwork, the setters are private, so state changes only through the constructor and
 * these handlers.
 */
namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public class NetworkUser
    {
        public NetworkUser()
        {
        }

        public NetworkUser(int id, string networkId, string userId, string firstName, string lastName, string title,
            string jobTitle, string speciality, string publicKey, string publicKeyVersion, bool removedFromNetwork)
        {
            Id = id;
            NetworkId = networkId;
            UserId = userId;
            FirstName = firstName;
            LastName = lastName;
            Title = title;
            JobTitle = jobTitle;
            Speciality = speciality;
            PublicKey = publicKey;
            PublicKeyVersion = publicKeyVersion;
            RemovedFromNetwork = removedFromNetwork;
        }

        public int Id { get; private set; }

        public string NetworkId { get; private set; }

        public string UserId { get; private set; }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }

        public string Title { get; private set; }

        public string JobTitle { get; private set; }

        public string Speciality { get; private set; }

        public string PublicKey { get; private set; }

        public string PublicKeyVersion { get; private set; }

        /// <summary>
        /// No handler touches this flag, so a user marked as removed stays removed until something
        /// sets the flag back.
        /// </summary>
        public bool RemovedFromNetwork { get; set; }

        /// <summary>
        /// Computed on every read. For example, FirstName "Ann" with a null LastName gives "Ann".
        /// </summary>
        public string Handle => NetworkUserHandleFormatter.Format(FirstName, LastName);

        public bool HasHandle()
        {
            // Only FirstName is checked, so a user who has just a last name reports no handle even
            // though Handle would return that last name.
            return !string.IsNullOrEmpty(FirstName);
        }

        public bool HasIdentity()
        {
            return !string.IsNullOrEmpty(PublicKey);
        }

        public void HandleUserIdentifiedOnNetwork(UserIdentifiedOnNetwork e)
        {
            NetworkId = e.NetworkId;
            UserId = e.UserId;
            PublicKey = e.PublicKey;
            PublicKeyVersion = e.PublicKeyVersion;
        }

        public void HandleUserJoinedNetwork(UserJoinedNetwork e)
        {
            NetworkId = e.NetworkId;
            UserId = e.UserId;
            FirstName = e.FirstName;
            LastName = e.LastName;
            Title = e.Title;
            JobTitle = e.JobTitle;
            Speciality = e.Speciality;
        }

        /// <summary>
        /// Overwrites every field that the two event handlers set. Null values in the reply replace
        /// existing ones.
        /// </summary>
        public void HandleNetworkUserInfo(NetworkUserInfoResponse.NetworkUserInfoResponseContent content)
        {
            NetworkId = content.NetworkId;
            UserId = content.UserId;
            FirstName = content.FirstName;
            LastName = content.LastName;
            Title = content.Title;
            JobTitle = content.JobTitle;
            Speciality = content.Speciality;
            PublicKey = content.PublicKey;
            PublicKeyVersion = content.PublicKeyVersion;
        }
    }
}
