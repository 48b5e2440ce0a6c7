using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
	/// <summary>
	/// System event that is raised when a user joins a network.
	/// </summary>
    public class UserJoinedNetwork : PersistedEvent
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
		/// Creates a new instance of UserJoinedNetwork with the data presented in the networkresponse.
		/// </summary>
		/// <param name="response">The response to transcribe the data from.</param>
		/// <returns>The populated event.</returns>
		public static UserJoinedNetwork FromResponse(UserJoinedNetworkResponseMessage response)
		{
			return new UserJoinedNetwork
			{
				NetworkId = response.Content.NetworkId,
				UserId = response.Content.UserId,
				FirstName = response.Content.FirstName,
				LastName = response.Content.LastName,
				Title = response.Content.Title,
				JobTitle = response.Content.JobTitle,
				Speciality = response.Content.Speciality
			};
		}
	}
}
