/*
 * Stores private group channel membership in a local SQLite table, one row per channel and user
 * pair with an admin flag. AddMember inserts or updates a pair. RemoveMember, PromoteMember and
 * DemoteMember change an existing pair, and RemoveChannel clears all of a channel's rows. Every
 * method holds the base class's _syncroot lock and catches and logs exceptions, so reads then
 * return null or false.
 */
using SQLite;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

using System.Collections.Generic;
using System.Linq;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
	// Implement the repository as an sqlite3 data access layer
	public class PrivateGroupChannelMemberSqlRepository : SqlRepositoryBase<PrivateGroupChannelMemberRecord>, PrivateGroupChannelMemberRepository
	{
		public PrivateGroupChannelMemberSqlRepository(IDatabaseConnection connection) : base(connection)
		{
		}

		/// <summary>
		/// Filters on ChannelId; each result carries only UserId and IsAdmin, and null is returned
		/// only when an exception was caught.
		/// </summary>
		public List<PrivateGroupChannelMember>? GetByServerId(string channelId)
		{
			try
			{
				lock (_syncroot)
				{
					var records = _connection.Table<PrivateGroupChannelMemberRecord>().Where(n => n.ChannelId == channelId).ToList();
					return records.Select(n => new PrivateGroupChannelMember(n.UserId, n.IsAdmin)).ToList();
				}
			}
			catch (System.Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				return null;
			}
		}
		
		public void AddMember(string channelId, string userId, bool isAdmin)
		{
			try
			{
				lock (_syncroot)
				{
					// Reuses the stored row for the pair when there is one, so adding an existing
					// member creates no duplicate and only overwrites its admin flag.
					var record = _connection.Find<PrivateGroupChannelMemberRecord>(n => n.ChannelId == channelId && n.UserId == userId) ?? new PrivateGroupChannelMemberRecord(channelId, userId, isAdmin);

					record.IsAdmin = isAdmin;

					// An Id of 0 is taken to mean the record is not yet in the table and must be
					// inserted; any other Id means a found row, which is updated.
					if (record.Id == 0)
					{
						_connection.Insert(record);
					}
					else
					{
						_connection.Update(record);
					}
				}
			}
			catch (System.Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}

		}

		public void RemoveMember(string channelId, string userId)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PrivateGroupChannelMemberRecord>(n => n.ChannelId == channelId && n.UserId == userId);
					if (record != null)
					{
						_connection.Delete(record);
					}
				}
			}
			catch (System.Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}


		public bool MemberExists(string channelId, string userId)
		{
			try
			{
				lock (_syncroot)
				{
					// Returns false on an exception as well as when no row matches.
					return _connection.Table<PrivateGroupChannelMemberRecord>().Where(n => n.ChannelId == channelId && n.UserId == userId).Count() > 0;
				}
			}
			catch (System.Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				return false;
			}
		}
		
		public PrivateGroupChannelMember? GetMember(string channelId, string userId)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PrivateGroupChannelMemberRecord>(n => n.ChannelId == channelId && n.UserId == userId);
					if (record != null)
					{
						return new PrivateGroupChannelMember(record.UserId, record.IsAdmin);
					}
				}
			}
			catch (System.Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				
			}
			return null;
		}

		public void RemoveChannel(string serverChannelId)
		{
			try
			{
				lock (_syncroot)
				{
					// Deletes every member row of the channel; an id with no rows deletes nothing.
					_connection.Execute("DELETE FROM PrivateGroupChannelMember Where ChannelId = ?", serverChannelId);
				}
			}
			catch (System.Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}


		public void PromoteMember(string channelId, string userId)
		{
			try
			{
				lock (_syncroot)
				{
					// Sets IsAdmin on the pair's row directly; if the user is not a member, no row
					// changes and none is added.
					_connection.Execute("UPDATE PrivateGroupChannelMember SET IsAdmin = 1 Where ChannelId = ? AND UserId = ?", channelId, userId);
				}
			}
			catch (System.Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}


		public void DemoteMember(string channelId, string userId)
		{
			try
			{
				lock (_syncroot)
				{
					// Works the same as PromoteMember but clears the flag.
					_connection.Execute("UPDATE PrivateGroupChannelMember SET IsAdmin = 0 Where ChannelId = ? AND UserId = ?", channelId, userId);
				}
			}
			catch (System.Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

	}
}
