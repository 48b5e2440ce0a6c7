namespace Lanveria.Mobile.Mothership.Domain.Security
{
	/// <summary>
	/// Represents a NetworkPermission that has been indicated for a user.
	/// </summary>
	public class NetworkPermission
	{
		/// <summary>
		/// The permission to represent.
		/// </summary>
		public NetworkPermissions Permission { get; }

		/// <summary>
		/// True if the user has the permission, otherwise false.
		/// </summary>
		public bool HasPermission { get; }

		/// <summary>
		/// Creates a new instance of NetworkPermission.
		/// </summary>
		/// <param name="permission">The permission to store.</param>
		/// <param name="hasPermission">True if the user has the permission, otherwise false.</param>
		public NetworkPermission(NetworkPermissions permission, bool hasPermission)
		{
			Permission = permission;
			HasPermission = hasPermission;
		}
	}
}
