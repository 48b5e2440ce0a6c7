using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	/// <summary>
	/// Allows conversion between the bitrepresentation of network permissions and a list of network permission
	/// </summary>
	public static class NetworkPermissionDecoder
	{
		/// <summary>
		/// Generates a list containing all permissions (including false ones) from the bitmap.
		/// </summary>
		/// <param name="permissionBitmap">Bit map representing the permissions on a network for a user.</param>
		/// <returns>List of permissions indicating if their respective permission was indicated or not.</returns>
		public static List<NetworkPermission> DecodePermissions(int? permissionBitmap)
		{
			List<NetworkPermission> ret = new List<NetworkPermission>();

			if (permissionBitmap.HasValue)
			{
				foreach (NetworkPermissions p in Enum.GetValues(typeof(NetworkPermissions)))
				{
					ret.Add(new NetworkPermission(p, (permissionBitmap & (1 << ((int)p))) > 0));
				}
			}

			return ret;
		}
	}
}
