/*
 * Gives four message tables a TimeReceived column and fills it from TimeSent. The nested record
 * classes are mapped to the existing table names and passed to sqlite-net's CreateTable.
 * CreateTable creates a missing table and otherwise adds the columns a class declares but the
 * table lacks. Because the classes sit here, the columns applied depend only on these definitions.
 * Everything runs under the connection's SyncRoot lock. Errors are logged and not rethrown, so the
 * result is always true.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using SQLite;

namespace Lanveria.Mobile.Mothership.Infrastructure.Upgrade.Upgrades
{
	public class Upgrade_2
	{

		public static bool Upgrade(IDatabaseConnection databaseConnection)
		{
			try
			{
				lock (databaseConnection.SyncRoot)
				{
					// The tables are brought up to date before the updates, because each UPDATE
					// writes TimeReceived and needs that column to exist.
					databaseConnection.Connection.CreateTable<Upgrade2_ChannelImageMessageRecord>(CreateFlags.None);
					databaseConnection.Connection.CreateTable<Upgrade2_ChannelPinnedImageRemovedMessageRecord>(CreateFlags.None);
					databaseConnection.Connection.CreateTable<Upgrade2_ChannelPinnedImageMessageRecord>(CreateFlags.None);
					databaseConnection.Connection.CreateTable<Upgrade2_ChannelTextMessageRecord>(CreateFlags.None);

					// There is no WHERE clause, so every row is overwritten, including rows that
					// already held a TimeReceived value.
					var sqlTextMessageTimeReceived = @"UPDATE ChannelTextMessage SET TimeReceived = TimeSent";
					var sqlImageMessageTimeReceived = @"UPDATE ChannelImageMessage SET TimeReceived = TimeSent";
					var sqlPinMessageTimeReceived = @"UPDATE ChannelPinnedImageMessage SET TimeReceived = TimeSent";
					var sqlUnPinMessageTimeReceived = @"UPDATE ChannelPinnedImageRemovedMessage SET TimeReceived = TimeSent";

					// Each statement runs on its own. If one throws, the earlier ones stay applied
					// and the later ones are skipped.
					databaseConnection.Connection.CreateCommand(sqlTextMessageTimeReceived).ExecuteNonQuery();
					databaseConnection.Connection.CreateCommand(sqlImageMessageTimeReceived).ExecuteNonQuery();
					databaseConnection.Connection.CreateCommand(sqlPinMessageTimeReceived).ExecuteNonQuery();
					databaseConnection.Connection.CreateCommand(sqlUnPinMessageTimeReceived).ExecuteNonQuery();

				}

			}
			catch (Exception error)
			{
				LogManager.Error(error.Message, error);
			}

			return true;
		}

		/// <summary>
		/// Table maps this class onto the existing table name, with Id as the string primary key.
		/// </summary>
		[Table("ChannelImageMessage")]
		public class Upgrade2_ChannelImageMessageRecord
		{
			[PrimaryKey]
			public string Id { get; set; }
			public string State { get; set; }
			public string ChannelId { get; set; }
			public string ServerChannelId { get; set; }
			public string SenderUserId { get; set; }
			public DateTime TimeSent { get; set; }
			/// <summary>
			/// TimeReceived is the column that the UPDATE statements above fill from TimeSent.
			/// </summary>
			public DateTime TimeReceived { get; set; }
			public int SharedImageId { get; set; }
		}

		[Table("ChannelPinnedImageRemovedMessage")]
		public class Upgrade2_ChannelPinnedImageRemovedMessageRecord
		{
			[PrimaryKey]
			public string Id { get; set; }
			public string OriginalPinnedMessageId { get; set; }
			public string ChannelId { get; set; }
			public string ServerChannelId { get; set; }
			public string SenderUserId { get; set; }
			public DateTime TimeSent { get; set; }
			/// <summary>
			/// TimeReceived is filled from TimeSent by the unpin UPDATE.
			/// </summary>
			public DateTime TimeReceived { get; set; }
			public string PinTitle { get; set; } //can be null
		}

		[Table("ChannelPinnedImageMessage")]
		public class Upgrade2_ChannelPinnedImageMessageRecord
		{
			[PrimaryKey]
			public string Id { get; set; }
			public string ChannelId { get; set; }
			public string ServerChannelId { get; set; }
			public string SenderUserId { get; set; }
			public DateTime TimeSent { get; set; }
			/// <summary>
			/// TimeReceived is filled from TimeSent by the pin UPDATE.
			/// </summary>
			public DateTime TimeReceived { get; set; }
			public int SharedImageId { get; set; }
			public bool WaitingForImageToUpload { get; set; }
			public string PinTitle { get; set; }
		}

		[Table("ChannelTextMessage")]
		public class Upgrade2_ChannelTextMessageRecord
		{
			[PrimaryKey]
			public string Id { get; set; }
			public string State { get; set; }
			public string ChannelId { get; set; }
			public string ServerChannelId { get; set; }
			public string SenderUserId { get; set; }
			public string Content { get; set; }
			public DateTime TimeSent { get; set; }
			/// <summary>
			/// TimeReceived is filled from TimeSent by the text UPDATE.
			/// </summary>
			public DateTime TimeReceived { get; set; }
		}
	}
}
