/*
 * Stores network users as NetworkUserRecord rows and converts them to and from NetworkUser. A user
 * is identified by the pair of network id and user id, while the record's integer Id serves as the
 * row key. Every database call runs inside the base class's _syncroot lock. Every method logs any
 * exception and returns null (Save just returns), so a null result can mean either a missing row
 * or a failed query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.NetworkUsers
{
	public class NetworkUserSqlRepository : SqlRepositoryBase<NetworkUserRecord>, NetworkUserRepository
	{
		public NetworkUserSqlRepository( IDatabaseConnection connection )
			: base( connection )
		{
		}

		public NetworkUser Get( string networkId, string userId )
		{
			try
			{
				lock ( _syncroot )
				{
					// record is null when no row matches both ids.
					var record = _connection.Find<NetworkUserRecord>( user => user.NetworkId == networkId && user.UserId == userId );
					if ( record != null )
					{
						// The NetworkUser constructor takes the row Id first, then the record
						// fields in a fixed order. The same mapping is repeated in every read
						// method.
						return new NetworkUser( record.Id, record.NetworkId, record.UserId, record.FirstName, record.LastName, record.Title, record.JobTitle,
							record.Speciality, record.PublicKey, record.PublicKeyVersion, record.RemovedFromNetwork );
					}
					return null;
				}
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
				return null;
			}
		}

		public NetworkUser GetByIncrementId( int incrementId )
		{
			try
			{
				lock ( _syncroot )
				{
					// incrementId is the record's integer row Id, not the user id string.
					var record = _connection.Find<NetworkUserRecord>( user => user.Id == incrementId );
					if ( record != null )
					{
						return new NetworkUser( record.Id, record.NetworkId, record.UserId, record.FirstName, record.LastName, record.Title, record.JobTitle,
							record.Speciality, record.PublicKey, record.PublicKeyVersion, record.RemovedFromNetwork );
					}
					return null;
				}
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
				return null;
			}
		}

		public int? GetIncrementIdForUser( string networkId, string userId )
		{
			try
			{
				lock ( _syncroot )
				{
					var record = _connection.Find<NetworkUserRecord>( user => user.NetworkId == networkId && user.UserId == userId );
					// Gives null both when no row matches and, through the catch, when the query
					// fails.
					return record?.Id;
				}
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
				return null;
			}
		}

		public void Save( NetworkUser user )
		{
			try
			{
				lock ( _syncroot )
				{
					// Looks up the row by network id and user id, so Save updates or inserts keyed
					// on that pair and ignores any row Id the NetworkUser carries.
					var record = _connection.Find<NetworkUserRecord>( rec => user.NetworkId == rec.NetworkId && user.UserId == rec.UserId );

					if ( record == null )
					{
						// A new record keeps the default Id of 0, which sends it to Insert below.
						record = new NetworkUserRecord { UserId = user.UserId, NetworkId = user.NetworkId };
					}

					// Every profile field is overwritten from the user, including nulls, so a null
					// FirstName clears the stored value.
					record.FirstName = user.FirstName;
					record.LastName = user.LastName;
					record.Title = user.Title;
					record.JobTitle = user.JobTitle;
					record.Speciality = user.Speciality;
					record.PublicKey = user.PublicKey;
					record.PublicKeyVersion = user.PublicKeyVersion;
					record.RemovedFromNetwork = user.RemovedFromNetwork;

					// An Id of 0 marks a row not yet stored. Example: the first Save for network
					// n1 and user u1 finds no row, builds a record with Id 0 and inserts it; later
					// saves find that row and update it.
					if ( record.Id == 0 )
					{
						_connection.Insert( record );
					}
					else
					{
						_connection.Update( record );
					}
				}
			}
			catch ( Exception ex )
			{
				// Failures are logged and swallowed, so the caller gets no sign that the write did
				// not happen.
				LogManager.Error( ex.Message, ex );
			}
		}

		public string GetUserHandle( string networkId, string userId )
		{
			// Gives null when the user is not found or the lookup failed.
			return Get( networkId, userId )?.Handle;
		}

		public List<NetworkUser> GetAll( string networkId )
		{
			try
			{
				lock ( _syncroot )
				{
					// Matching rows are read into a list first, then mapped to domain objects in
					// memory.
					var records = _connection.Table<NetworkUserRecord>().Where( n => n.NetworkId == networkId ).ToList();

					return records.Select( record => new NetworkUser( record.Id, record.NetworkId, record.UserId, record.FirstName, record.LastName, record.Title,
						record.JobTitle, record.Speciality, record.PublicKey, record.PublicKeyVersion, record.RemovedFromNetwork ) ).ToList();
				}
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
				return null;
			}
		}

		public List<NetworkUser> GetAnyWithMissingHandleOrIdentity( string networkId )
		{
			try
			{
				lock ( _syncroot )
				{
					// Selects users in the network whose FirstName or PublicKey is null or empty;
					// LastName is not checked.
					var records = _connection.Table<NetworkUserRecord>().Where( n => n.NetworkId == networkId && ( n.FirstName == null || n.FirstName == "" || n.PublicKey == null || n.PublicKey == "" ) ).ToList();

					return records.Select( record => new NetworkUser( record.Id, record.NetworkId, record.UserId, record.FirstName, record.LastName, record.Title,
						record.JobTitle, record.Speciality, record.PublicKey, record.PublicKeyVersion, record.RemovedFromNetwork ) ).ToList();
				}
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
				return null;
			}
		}

		public string GetUserHandleByUserId( string userId )
		{
			try
			{
				lock ( _syncroot )
				{
					// Matches on user id alone across all networks. If the id exists in several
					// networks, the handle comes from whichever row Find returns.
					var record = _connection.Find<NetworkUserRecord>( user => user.UserId == userId );

					if ( record != null )
					{
						// Builds the full domain object only to read Handle, so the handle comes
						// out the same way as from Get.
						var networkUser = new NetworkUser( record.Id, record.NetworkId, record.UserId, record.FirstName, record.LastName, record.Title, record.JobTitle,
							record.Speciality, record.PublicKey, record.PublicKeyVersion, record.RemovedFromNetwork );
						return networkUser.Handle;
					}
					return null;
				}
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
				return null;
			}
		}
	}
}
