using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
	/// <summary>
	/// System event that is raised when the profile of a user is updated.
	/// </summary>
    public class UserProfileUpdated
    {
		/// <summary>
		/// The id of the network.
		/// </summary>
        public string NetworkId { get; set; }
		
		/// <summary>
		/// The id of the user.
		/// </summary>
        public string UserId { get; set; }

		/// <summary>
		/// The user's first name.
		/// </summary>
        public string FirstName { get; set; }

		/// <summary>
		/// The user's last name.
		/// </summary>
        public string LastName { get; set; }

		/// <summary>
		/// The user's title.
		/// </summary>
        public string Title { get; set; }

		/// <summary>
		/// The user's job title.
		/// </summary>
        public string JobTitle { get; set; }

		/// <summary>
		/// The user's speciality
		/// </summary>
        public string Speciality { get; set; }

		/// <summary>
		/// The user's public key.
		/// </summary>
        public string PublicKey { get; set; }

		/// <summary>
		/// The public key's version.
		/// </summary>
        public string PublicKeyVersion { get; set; }

		/// <summary>
		/// The user's calculated handle.
		/// </summary>
		public string Handle { get; }

		/// <summary>
		/// Creates a new instance of UserProfileUpdated with the specified parameters
		/// </summary>
		/// <param name="networkId">The id of the network.</param>
		/// <param name="userId">The id of the user.</param>
		/// <param name="firstName">The user's first name.</param>
		/// <param name="lastName">The user's last name.</param>
		/// <param name="title">The user's title.</param>
		/// <param name="jobTitle">The user's job title.</param>
		/// <param name="speciality">The user's speciality.</param>
		/// <param name="publicKey">The user's public key.</param>
		/// <param name="publicKeyVersion">The user's public key's version.</param>
		/// <param name="handle">The user's calculated handle.</param>
		public UserProfileUpdated(string networkId, string userId, string firstName, string lastName, string title, string jobTitle, string speciality, string publicKey, string publicKeyVersion, string handle)
        {
            NetworkId = networkId;
            UserId = userId;
            FirstName = firstName;
            LastName = lastName;
            Title = title;
            JobTitle = jobTitle;
            Speciality = speciality;
            PublicKey = publicKey;
            PublicKeyVersion = publicKeyVersion;
			Handle = handle;
        }

		/// <summary>
		/// Creates a new instance of UserProfileUpdated from the specified user.
		/// </summary>
		/// <param name="user">The user to populate all of the fields from.</param>
		public UserProfileUpdated(NetworkUser user)
		{
            NetworkId = user.NetworkId;
            UserId = user.UserId;
            FirstName = user.FirstName;
            LastName = user.LastName;
            Title = user.Title;
            JobTitle = user.JobTitle;
            Speciality = user.Speciality;
            PublicKey = user.PublicKey;
            PublicKeyVersion = user.PublicKeyVersion;
			Handle = user.Handle;
		}
    }
}
