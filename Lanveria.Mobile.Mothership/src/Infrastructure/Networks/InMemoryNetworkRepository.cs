/*
 * Keeps networks in an in-memory list with no persistence. Save adds a network only when its id is
 * not already present, and Clear drops all of them. GetAll with a home id returns a name-sorted
 * copy that puts the home network first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Networks
{
	public class InMemoryNetworkRepository : NetworkRepository
	{
		private List<Network> _networks = new List<Network>();

		public Network Get( string networkId )
		{
			return _networks.FirstOrDefault( n => n.NetworkId == networkId );
		}

		public List<Network> GetAll( string homeNetworkId )
		{
			return OrderNetworks( _networks, homeNetworkId );
		}

		public List<Network> GetAll()
		{
			// Returns the stored list itself, so changes the caller makes to it change the
			// repository.
			return _networks;
		}

		public void Save( Network network )
		{
			// When the id already exists, the stored network is kept and the new instance is
			// ignored.
			if ( Get( network.NetworkId ) == null )
			{
				_networks.Add( network );
			}
		}

		public void Clear()
		{
			// Assigns a new list, so lists returned earlier by GetAll() keep their old contents.
			_networks = new List<Network>();
		}

		private List<Network> OrderNetworks( List<Network> networks, string homeNetworkId )
		{
			try
			{
				var orderedNetworks = networks.OrderBy( n => n.NetworkName ).ToList();
				if ( homeNetworkId != null )
				{
					// Example: networks A, B and C with home network C sort to A, B, C and then
					// become C, A, B.
					var user = orderedNetworks.FirstOrDefault( n => n.NetworkId == homeNetworkId );
					if ( user != null )
					{
						orderedNetworks.Remove( user );
						orderedNetworks.Insert( 0, user );
					}
				}
				return orderedNetworks;
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
			}

			// On an exception the unsorted input is returned, which is the stored list itself.
			return networks;
		}
	}
}
