/*
 * Persists patient group channels to a local SQLite table through the base class's shared
 * connection and lock. SaveAllFields writes a whole channel, inserting or replacing its row. The
 * Update methods each copy only a few fields onto an already stored row and do nothing when no row
 * has that Id. Reads rebuild PatientGroupChannel objects from the stored records. Every method
 * holds _syncroot for its database work and catches and logs any exception, so writes fail
 * silently and reads return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
	// Implement the repository as an sqlite3 data access layer
	public class PatientGroupChannelSqlRepository : SqlRepositoryBase<PatientGroupChannelRecord>, PatientGroupChannelRepository
	{
		public PatientGroupChannelSqlRepository(IDatabaseConnection connection) : base(connection)
		{

		}

		/// <summary>
		/// Builds a complete record from the channel instead of editing the row it finds, so every
		/// stored column is overwritten with the channel's current values; the found row only
		/// decides between Insert and Update.
		/// </summary>
		public void SaveAllFields(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					// The catch below takes this exception and only logs it, so a channel with a
					// null or empty Id is not saved and the caller sees no error.
					if (string.IsNullOrEmpty(channel.Id))
					{
						throw new ArgumentException("Cannot save channel with null Id");
					}

					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					// State and Flag are stored as their enum names via ToString, which is the
					// text GetChannelsWithState later compares against.
					var recordToEdit = new PatientGroupChannelRecord(channel.Id, channel.NetworkId, channel.ServerChannelId, channel.PatientName, channel.PatientIdentifiers, channel.PatientDetails, channel.State.ToString(), channel.EncryptionKey, channel.HasUnreadMessages, channel.ServerAcknowledgementChannelId, channel.ServerBroadcastChannelId, channel.IsMuted, channel.LocalCreationTimeToken, channel.ServerCreationTimeToken, channel.PendingHistoryReload, channel.Flag.ToString(), channel.LastUpdatedByUserId, channel.LastUpdatedTimeStamp, channel.HL7Data);
					// These three values are not among the constructor arguments, so they are set
					// on the record afterwards.
					recordToEdit.UnReadMessageCount = channel.UnReadMessageCount;
					recordToEdit.LastMessageId = channel.LastMessageId;
					recordToEdit.LastMessageType = channel.LastMessageType;
					if (record == null)
					{
						_connection.Insert(recordToEdit);
					}
					else
					{
						_connection.Update(recordToEdit);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		/// <summary>
		/// Like the other Update methods, this reads the stored row by Id, copies only the named
		/// fields from the channel and writes the row back, leaving the other columns as they were
		/// stored.
		/// </summary>
		public void UpdateIsMuted(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					if (record != null)
					{
						record.IsMuted = channel.IsMuted;
						_connection.Update(record);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		public void UpdateFlag(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					if (record != null)
					{
						record.Flag = channel.Flag.ToString();
						_connection.Update(record);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		public void UpdateHasUnreadMessages(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					if (record != null)
					{
						record.HasUnreadMessages = channel.HasUnreadMessages;
						record.UnReadMessageCount = channel.UnReadMessageCount;
						_connection.Update(record);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		public void UpdatePatientDetailsAndIdentifiers(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					if (record != null)
					{
						record.PatientDetails = channel.PatientDetails;
						record.PatientIdentifiers = channel.PatientIdentifiers;
						record.HL7Data = channel.HL7Data;
						_connection.Update(record);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		public void UpdateLastUpdatedByUserIdAndTimeStamp(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					if (record != null)
					{
						record.LastUpdatedByUserId = channel.LastUpdatedByUserId;
						record.LastUpdatedTimeStamp = channel.LastUpdatedTimeStamp;
						_connection.Update(record);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		public void UpdatePatientName(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					if (record != null)
					{
						record.PatientName = channel.PatientName;
						_connection.Update(record);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		public void UpdatePendingHistoryReload(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					if (record != null)
					{
						record.PendingHistoryReload = channel.PendingHistoryReload;
						_connection.Update(record);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		/// <summary>
		/// Returns null both when no row has the Id and when the query throws, so callers cannot
		/// tell the two apart.
		/// </summary>
		public PatientGroupChannel? GetById(string channelId)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channelId);
					if (record != null)
						return new PatientGroupChannel(record);
					return null;
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				return null;
			}
		}

		public PatientGroupChannel? GetByServerId(string serverChannelId)
		{
			try
			{
				lock (_syncroot)
				{
					// A channel can be found by any of its three server-side ids; if several rows
					// match, Find returns only the first.
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.ServerChannelId == serverChannelId || n.ServerAcknowledgementChannelId == serverChannelId || n.ServerBroadcastChannelId == serverChannelId);
					if (record != null)
						return new PatientGroupChannel(record);
					return null;
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				return null;
			}
		}

		public List<PatientGroupChannel>? GetAll()
		{
			try
			{
				lock (_syncroot)
				{
					// An empty table gives an empty list; null is returned only when an exception
					// was caught.
					return _connection.Table<PatientGroupChannelRecord>().ToList().Select(c => new PatientGroupChannel(c)).ToList();
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				return null;
			}
		}

		public List<PatientGroupChannel>? GetChannelsWithState(string state)
		{
			try
			{
				lock (_syncroot)
				{
					// The state argument must match the stored ChannelState text exactly; for
					// example, Established.ToString() gives "Established".
					var records = _connection.Table<PatientGroupChannelRecord>().Where(n => n.ChannelState == state).ToList();
					return records.Select(c => new PatientGroupChannel(c)).ToList();
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
				return null;
			}
		}

		public List<PatientGroupChannel>? GetChannelsAwaitingInitialization()
		{
			// Channels waiting for initialization are the ones stored in the Established state.
			return GetChannelsWithState(PatientGroupChannel.PatientGroupChannelState.Established.ToString());
		}

		public void RemoveChannel(string channelId)
		{
			try
			{
				lock (_syncroot)
				{
					// Raw SQL on the PatientGroupChannel table; an Id with no row deletes nothing
					// and raises no error.
					_connection.Execute("DELETE FROM PatientGroupChannel WHERE Id = ?", channelId);
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}

		/// <summary>
		/// Writes the last message id and type and the unread count, but leaves HasUnreadMessages
		/// unchanged; UpdateHasUnreadMessages is the method that writes that flag.
		/// </summary>
		public void UpdateLastMessageReceived(PatientGroupChannel channel)
		{
			try
			{
				lock (_syncroot)
				{
					var record = _connection.Find<PatientGroupChannelRecord>(n => n.Id == channel.Id);
					if (record != null)
					{
						record.LastMessageId = channel.LastMessageId;
						record.LastMessageType = channel.LastMessageType;
						record.UnReadMessageCount = channel.UnReadMessageCount;
						_connection.Update(record);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(ex.Message, ex);
			}
		}
	}
}
