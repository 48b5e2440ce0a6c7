using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
	/// <summary>
	/// System event that is raised when a user identifies themself on a network.
	/// </summary>
    public class UserIdentifiedOnNetwork : PersistedEvent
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
		/// The user's public key.
		/// </summary>
		public string PublicKey { get; set; }

		/// <summary>
		/// The version of the public key.
		/// </summary>
		public string PublicKeyVersion { get; set; }

		/// <summary>
		/// Creates a new instance of UserIdentifiedOnNetwork with the data presented in the response.
		/// </summary>
		/// <param name="response">The response to transcribe the data from.</param>
		/// <returns>The populated event.</returns>
		public static UserIdentifiedOnNetwork FromResponse(UserIdentifiedOnNetworkResponseMessage response)
		{
			return new UserIdentifiedOnNetwork
			{
				NetworkId = response.Content.NetworkId,
				UserId = response.Content.UserId,
				PublicKey = response.Content.PublicKey,
				PublicKeyVersion = response.Content.PublicKeyVersion
			};
		}
	}
}
