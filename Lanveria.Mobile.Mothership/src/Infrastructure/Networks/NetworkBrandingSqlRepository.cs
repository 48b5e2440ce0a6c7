/*
 * Persists one branding entry per network id as NetworkBrandingRecord rows. Get maps a row to
 * NetworkBranding, and Save updates or inserts by network id. Both run under the base class's
 * _syncroot lock and log and swallow exceptions.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Networks
{
	public class NetworkBrandingSqlRepository : SqlRepositoryBase<NetworkBrandingRecord>, NetworkBrandingRepository
	{
		public NetworkBrandingSqlRepository( IDatabaseConnection connection )
			: base( connection )
		{
		}

		public NetworkBranding Get( string networkId )
		{
			try
			{
				lock ( _syncroot )
				{
					// record is null when the network has no branding row.
					var record = _connection.Find<NetworkBrandingRecord>( brand => brand.NetworkId == networkId );
					if ( record != null )
					{
						return new NetworkBranding( record.NetworkId, record.Revision, record.BrandingUrl );
					}
				}
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
			}
			// Reached both when no row exists and after a logged exception.
			return null;
		}

		public void Save( NetworkBranding branding )
		{
			try
			{
				lock ( _syncroot )
				{
					// The row is matched by network id only.
					var record = _connection.Find<NetworkBrandingRecord>( rec => branding.NetworkId == rec.NetworkId );

					if ( record != null )
					{
						// The stored revision and URL are overwritten without comparing revisions,
						// so saving an older revision replaces a newer one.
						record.Revision = branding.Revision;
						record.BrandingUrl = branding.BrandingUrl;
						_connection.Update( record );
					}
					else
					{
						record = new NetworkBrandingRecord { NetworkId = branding.NetworkId, Revision = branding.Revision, BrandingUrl = branding.BrandingUrl };
						_connection.Insert( record );
					}
				}
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
			}
		}
	}
}
