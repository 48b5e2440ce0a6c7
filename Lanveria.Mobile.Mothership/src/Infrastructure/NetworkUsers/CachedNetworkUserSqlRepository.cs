/*
 * Wraps the SQL network user repository, passing most reads and writes straight to it while
 * keeping an in-memory map of user handles. GetUserHandle fills this map lazily by loading the
 * user through Get. Save removes the saved user's entry before writing, so the next lookup loads
 * the handle again. GetUserHandleByUserId does not use the map and asks the inner repository on
 * every call.
 */
using System;
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.NetworkUsers
{
	public class CachedNetworkUserSqlRepository : NetworkUserRepository
	{
		private readonly NetworkUserSqlRepository _repository;
		/// <summary>
		/// Handle cache with network id as the outer key and user id as the inner key.
		/// GetUserHandle adds entries and ClearUserHandle removes them.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> _userHandles = new Dictionary<string, Dictionary<string, string>>();

		public CachedNetworkUserSqlRepository( NetworkUserSqlRepository repository )
		{
			_repository = repository;
		}

		public string GetUserHandle( string networkId, string userId )
		{
			try
			{
				// A null or empty user id returns the fixed string "Lanveria" without touching the
				// cache or the database.
				if ( string.IsNullOrEmpty( userId ) )
				{
					return "Lanveria";
				}

				// A null networkId makes ContainsKey throw ArgumentNullException, which the catch
				// below turns into a null result.
				if ( !_userHandles.ContainsKey( networkId ) )
				{
					_userHandles.Add( networkId, new Dictionary<string, string>() );
				}

				if ( !_userHandles[ networkId ].ContainsKey( userId ) )
				{
					var user = Get( networkId, userId );

					// Users that are not found are not cached, so every later call for them
					// queries the database again.
					if ( user == null )
						return null;

					// Dictionary.Add throws on a duplicate key, so the key is checked again before
					// adding.
					if ( !_userHandles[ networkId ].ContainsKey( userId ) )
					{
						_userHandles[ networkId ].Add( userId, user.Handle );
					}
				}

				// A null Handle is cached like any other value and returned as null.
				return _userHandles[ networkId ][ userId ];
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
				return null;
			}
		}

		private void ClearUserHandle( string networkId, string userId )
		{
			if ( _userHandles.ContainsKey( networkId ) && _userHandles[ networkId ].ContainsKey( userId ) )
			{
				_userHandles[ networkId ].Remove( userId );
			}
		}

		public List<NetworkUser> GetAll( string networkId )
		{
			return _repository.GetAll( networkId );
		}

		public NetworkUser Get( string networkId, string userId )
		{
			return _repository.Get( networkId, userId );
		}

		public NetworkUser GetByIncrementId( int incrementId )
		{
			return _repository.GetByIncrementId( incrementId );
		}

		public int? GetIncrementIdForUser( string networkId, string userId )
		{
			return _repository.GetIncrementIdForUser( networkId, userId );
		}

		public void Save( NetworkUser user )
		{
			// Handles for empty user ids never enter the cache, so there is nothing to clear for
			// them.
			if ( !string.IsNullOrEmpty( user.UserId ) )
			{
				ClearUserHandle( user.NetworkId, user.UserId );
			}
			_repository.Save( user );
		}

		public List<NetworkUser> GetAnyWithMissingHandleOrIdentity( string networkId )
		{
			return _repository.GetAnyWithMissingHandleOrIdentity( networkId );
		}

		public string GetUserHandleByUserId( string userId )
		{
			try
			{
				if ( string.IsNullOrEmpty( userId ) )
				{
					return "Lanveria";
				}

				var userHandle = _repository.GetUserHandleByUserId( userId );

				if ( userHandle == null )
				{
					return null;
				}

				return userHandle;
			}
			catch ( Exception ex )
			{
				LogManager.Error( ex.Message, ex );
				return null;
			}
		}
	}
}
