/*
 * Brings the app's SQLite databases up to the current schema. Execute first creates the record
 * tables on the main connection and the message-recipient table on a second connection. Only then
 * does it run the column checks, because each check reads the table's CREATE statement from
 * sqlite_master and needs the table to exist. Each check looks for a column name in that statement
 * text and issues ALTER TABLE ADD COLUMN when the name is absent, so the checks change nothing on
 * a database that already has the columns. Every check catches and logs its own exceptions, so one
 * failing table does not stop the rest. InitializeDatabaseMR creates the recipient table on a
 * single connection by itself.
 */
using System;
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.PushNotifications;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using SQLite;
using Xamarin.Essentials;

namespace Lanveria.Mobile.Mothership.Infrastructure.Database
{
	/// <summary>
	/// Holds no state; all schema work goes through the connections passed to Execute.
	/// </summary>
	public class InitializeDatabase
	{
		/// <summary>
		/// connection receives the full schema; connectionMR only receives the
		/// ChannelMessageRecipientRecord table. The steps run in order on the calling thread.
		/// Column-check failures are logged, not thrown, but an exception from any CreateTable call
		/// is not caught here and ends the method before the checks run.
		/// </summary>
		public void Execute(IDatabaseConnection connection, IDatabaseConnection connectionMR)
		{
			// All tables are created before any column check below. A check against a table that
			// does not exist finds no sqlite_master row and only logs.
			connection.Connection.CreateTable<NetworkUserRecord>();
			connection.Connection.CreateTable<PrivateMessageChannelRecord>();
			connection.Connection.CreateTable<ChannelTextMessageRecord>();
			connection.Connection.CreateTable<PrivateGroupChannelRecord>();
			connection.Connection.CreateTable<PrivateGroupChannelMemberRecord>();
			connection.Connection.CreateTable<PrivateUserChannelRecord>();
			connection.Connection.CreateTable<SyncChannelRecord>();
			connection.Connection.CreateTable<MessageOutboxRecord>();
			connection.Connection.CreateTable<AppConfigRecord>();
			connection.Connection.CreateTable<EventStreamRecord>();
			connection.Connection.CreateTable<EventStreamListenerRecord>();
			connection.Connection.CreateTable<PubNubChannelTimeTokeRecord>();
			connection.Connection.CreateTable<SharedMediaRecord>();
			connection.Connection.CreateTable<ChannelMediaMessageRecord>();
			connection.Connection.CreateTable<PublicGroupChannelRecord>();
			connection.Connection.CreateTable<PushNotificationRegistrationRecord>();
			connection.Connection.CreateTable<ChannelMessageRecipientRecord>();
			connection.Connection.CreateTable<PinnedMediaRecord>();
			connection.Connection.CreateTable<ChannelPinnedMediaMessageRecord>();
			connection.Connection.CreateTable<ChannelPinnedMediaRemovedMessageRecord>();
			connection.Connection.CreateTable<MediaTagRecord>();
			connection.Connection.CreateTable<TaggedMediaRecord>();
			connection.Connection.CreateTable<PatientGroupChannelRecord>();
			connection.Connection.CreateTable<PatientGroupChannelMemberRecord>();
			connection.Connection.CreateTable<DefaultPatientGroupMemberRecord>();
			connection.Connection.CreateTable<NetworkBrandingRecord>();
			connection.Connection.CreateTable<ChannelInteractiveMessageRecord>();
			connection.Connection.CreateTable<ChannelContactSharingMessageRecord>();

			// The recipient table is created on both connections, so each connection's database
			// has its own recipient table.
			connection.Connection.CreateTable<ChannelMessageRecipientRecord>();
			connectionMR.Connection.CreateTable<ChannelMessageRecipientRecord>();

			// Each check queries sqlite_master afresh and swallows its own errors, so a failure in
			// one does not prevent the others.
			CheckSharedMediaTable(connection);
			CheckPatienCaseTable(connection);
			// The same IsDeleted check is applied to four message tables by name. The name must
			// equal the tbl_name stored in sqlite_master, or the check finds no row and adds
			// nothing.
			CheckIsDeleteOnTable(connection, "ChannelMediaMessage");
			CheckIsDeleteOnTable(connection, "ChannelTextMessage");
			CheckIsDeleteOnTable(connection, "ChannelContactSharingMessage");
			CheckIsDeleteOnTable(connection, "ChannelInteractiveMessage");
			CheckChannelTextMessageRecord(connection);
			CheckChannelTextMessageRecordForReplyToId(connection);
			CheckChannelTextMessageRecordForIsMentioned(connection);
			// Table names passed here are compared to sqlite_master's tbl_name exactly. A name
			// with no matching row leads only to a debug log entry.
			CheckNewV2ChannelFields(connection,"PrivateMessageChannel");
			CheckNewV2ChannelFields(connection, "PrivateGroupChannel");
			CheckNewV2ChannelFields(connection, "PublicGroupChannelRecord");
			CheckNewV2ChannelFields(connection, "PatientGroupChannel");
		}

		/// <summary>
		/// Turns a table name into an SQLite quoted identifier by wrapping it in double quotes and
		/// doubling any embedded double quote, so a"b becomes "a""b". A null name yields two quote
		/// characters. This is needed because table names in ALTER TABLE cannot be bound as ?
		/// parameters.
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
		}

		/// <summary>
		/// Adds LastMessageId, LastMessageType and UnReadMessageCount to the named table when each
		/// is missing. All three are tested one by one against the same CREATE text, which is read
		/// once at the start.
		/// </summary>
		private void CheckNewV2ChannelFields(IDatabaseConnection connection, string tablename)
		{
			// Here the table name is a value compared against tbl_name, so it is bound as a
			// parameter instead of quoted.
			string query = "select * from sqlite_master where tbl_name = ?";
			// The columns are added as nullable, so rows already in the table get NULL for them.
			string altercommand = "ALTER TABLE " + QuoteIdentifier(tablename) + " ADD COLUMN LastMessageId VARCHAR NULL ;";
			string altercommand2 = "ALTER TABLE " + QuoteIdentifier(tablename) + " ADD COLUMN LastMessageType integer NULL ;";
			string altercommand3 = "ALTER TABLE " + QuoteIdentifier(tablename) + " ADD COLUMN UnReadMessageCount integer NULL ;";

			try
			{

				LogManager.Debug("Check of "+tablename+" Table for LastMessageId and LastMessageType");
				// tabledata maps the sqlite_master columns, and sql holds the text of the CREATE
				// statement. Only result[0] is inspected below.
				List<tabledata> result = connection.Connection.Query<tabledata>(query, tablename);
				if (result.Count > 0)
				{
					// Presence is decided by a plain substring test on the stored CREATE text, not
					// by parsing the column definitions.
					if (!result[0].sql.Contains("LastMessageId"))
					{
						LogManager.Error("LastMessageId field not found in " + tablename + " Table ALTER THE TABLE");
						// If this ALTER throws, control jumps to the catch, so the later column
						// checks for this table are skipped until the next run.
						connection.Connection.Execute(altercommand);
						LogManager.Debug("LastMessageId field added to the " + tablename + " Table");
					}
					else
					{
						LogManager.Debug("LastMessageId field already in the " + tablename + " Table");
					}

					if (!result[0].sql.Contains("LastMessageType"))
					{
						LogManager.Error("LastMessageType field not found in " + tablename + " Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand2);
						LogManager.Debug("LastMessageType field added to the " + tablename + " Table");
					}
					else
					{
						LogManager.Debug("LastMessageType field already in the " + tablename + " Table");
					}

					if (!result[0].sql.Contains("UnReadMessageCount"))
					{
						LogManager.Error("UnReadMessageCount field not found in " + tablename + " Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand3);
						LogManager.Debug("UnReadMessageCount field added to the " + tablename + " Table");
					}
					else
					{
						LogManager.Debug("UnReadMessageCount field already in the " + tablename + " Table");
					}
				}
				else
				{
					// No row means the table is not present. Nothing is altered and no error is
					// raised.
					LogManager.Debug("No records were obtained for the " + tablename + " table");
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("Error during " + tablename + " Table check.", ex);
			}
		}

		/// <summary>
		/// Adds FormattedContent to ChannelTextMessage if its CREATE text lacks that name. The
		/// table name is fixed in the SQL, so no quoting or parameter is involved.
		/// </summary>
		private void CheckChannelTextMessageRecord(IDatabaseConnection connection)
        {
			string query = "select * from sqlite_master where tbl_name = 'ChannelTextMessage'";
			string altercommand = "ALTER TABLE ChannelTextMessage ADD COLUMN FormattedContent VARCHAR NULL ;";

			try
			{
				LogManager.Debug("Check of ChannelTextMessage Table for FormattedContent");
				// This overload takes no parameters because the table name is written into the
				// query literal.
				List<tabledata> result = connection.Connection.Query<tabledata>(query);
				if (result.Count > 0)
				{
					if(!result[0].sql.Contains("FormattedContent"))
                    {
						LogManager.Error("FormattedContent field not found in ChannelTextMessage Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand);
						LogManager.Debug("FormattedContent field added to the ChannelTextMessage Table");
					}
					else
                    {
						LogManager.Debug("FormattedContent field already in the ChannelTextMessage Table");
					}
				}
				else
				{
					LogManager.Debug("No records were obtained for the ChannelTextMessage table");
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("Error during ChannelTextMessage Table check.", ex);
			}
		}

		/// <summary>
		/// Same read-then-alter pattern for ReplyToId. It queries sqlite_master again, so it sees
		/// any column added by the FormattedContent check.
		/// </summary>
		private void CheckChannelTextMessageRecordForReplyToId(IDatabaseConnection connection)
		{
			string query = "select * from sqlite_master where tbl_name = 'ChannelTextMessage'";
			string altercommand = "ALTER TABLE ChannelTextMessage ADD COLUMN ReplyToId VARCHAR NULL ;";

			try
			{
				LogManager.Debug("Check of ChannelTextMessage Table for ReplyToId");
				List<tabledata> result = connection.Connection.Query<tabledata>(query);
				if (result.Count > 0)
				{
					if (!result[0].sql.Contains("ReplyToId"))
					{
						LogManager.Error("ReplyToId field not found in ChannelTextMessage Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand);
						LogManager.Debug("ReplyToId field added to the ChannelTextMessage Table");
					}
					else
					{
						LogManager.Debug("ReplyToId field already in the ChannelTextMessage Table");
					}
				}
				else
				{
					LogManager.Debug("No records were obtained for the ChannelTextMessage table");
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("Error during CheckChannelTextMessageRecordForReplyToId Table check.", ex);
			}
		}

		/// <summary>
		/// Same pattern for IsMentioned, which is added as a nullable integer column.
		/// </summary>
		private void CheckChannelTextMessageRecordForIsMentioned(IDatabaseConnection connection)
		{
			string query = "select * from sqlite_master where tbl_name = 'ChannelTextMessage'";
			string altercommand = "ALTER TABLE ChannelTextMessage ADD COLUMN IsMentioned integer NULL ;";

			try
			{
				LogManager.Debug("Check of ChannelTextMessage Table for IsMentioned");
				List<tabledata> result = connection.Connection.Query<tabledata>(query);
				if (result.Count > 0)
				{
					if (!result[0].sql.Contains("IsMentioned"))
					{
						LogManager.Error("IsMentioned field not found in ChannelTextMessage Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand);
						LogManager.Debug("IsMentioned field added to the ChannelTextMessage Table");
					}
					else
					{
						LogManager.Debug("IsMentioned field already in the ChannelTextMessage Table");
					}
				}
				else
				{
					LogManager.Debug("No records were obtained for the ChannelTextMessage table");
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("Error during CheckChannelTextMessageRecordForIsMentioned Table check.", ex);
			}
		}

		/// <summary>
		/// Generic IsDeleted check. The name is bound as a value in the sqlite_master query and
		/// quoted with QuoteIdentifier in the ALTER. IsDeleted is added as a nullable integer, so
		/// existing rows read as NULL, not 0.
		/// </summary>
		private void CheckIsDeleteOnTable(IDatabaseConnection connection,string tablename)
		{
			string query = "select * from sqlite_master where tbl_name = ?";
			string altercommand = "ALTER TABLE " + QuoteIdentifier(tablename) + " ADD COLUMN IsDeleted integer NULL ;";

			try
			{
				LogManager.Debug("Check of "+tablename+" Table for IsDeleted");
				List<tabledata> result = connection.Connection.Query<tabledata>(query, tablename);
				if (result.Count > 0)
				{
					if (!result[0].sql.Contains("IsDeleted"))
					{
						LogManager.Error("IsDeleted field not found in "+tablename+" Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand);
						LogManager.Debug("IsDeleted field added to the " + tablename + " Table");
					}
					else
					{
						LogManager.Debug("IsDeleted field already in the " + tablename + " Table");
					}
				}
				else
				{
					LogManager.Debug("No records were obtained for the "+tablename+" table");
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("Error during " + tablename + " Table check.", ex);
			}
		}

		private void CheckChannelMediaMessage(IDatabaseConnection connection)
		{
			string query = "select * from sqlite_master where tbl_name = 'ChannelMediaMessage'";
			string altercommand = "ALTER TABLE ChannelMediaMessage ADD COLUMN IsDeleted integer NULL ;";

			try
			{
				LogManager.Debug("Check of ChannelMediaMessage Table for IsDeleted");
				List<tabledata> result = connection.Connection.Query<tabledata>(query);
				if (result.Count > 0)
				{
					if (!result[0].sql.Contains("IsDeleted"))
					{
						LogManager.Error("IsDeleted field not found in ChannelMediaMessage Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand);
						LogManager.Debug("IsDeleted field added to the ChannelMediaMessage Table");
					}
					else
                    {
						LogManager.Debug("IsDeleted field already in the ChannelMediaMessage Table");
					}
				}
				else
				{
					LogManager.Debug("No records were obtained for the ChannelMediaMessage table");
				}
			}
			catch(Exception ex)
            {
				LogManager.Error("Error during ChannelMediaMessage Table check.", ex);
			}
		}



		/// <summary>
		/// Row shape for sqlite_master. The property names must match its column names exactly,
		/// because query results are mapped onto properties by name. type tells table rows from
		/// index rows, and sql is the statement that created the object.
		/// </summary>
		public class tabledata
        {
			public string type{ get; set; }
			public string name { get; set; }
			public string tbl_name { get; set; }
			public int rootpage { get; set; }
			public string sql { get; set; }
        }

		public class dbstatrecord
        {
			public string name { get; set;}
			public string path { get; set; }
			public int pageno { get; set; }
			public string pagetype { get; set; }
			public int ncell { get; set; }
			public int payload { get; set; }
			public int unused { get; set; }
			public int mx_payload { get; set; }
			public int pgoffset { get; set; }
			public int pgsize { get; set; }
        }

		private void CheckDbStat(IDatabaseConnection connection)
        {
			string query = "select * from dbstat";

			try
			{
				List<dbstatrecord> result = connection.Connection.Query<dbstatrecord>(query);
				foreach(var item in result)
                {
					LogManager.Debug(string.Format("{0} {1} ", item.name, item.pageno));
				}
			}
			catch(Exception ex)
            {
				LogManager.Debug(ex.Message);
            }

        }

		private void CheckIndexesOnTables(IDatabaseConnection connection)
		{
			string query = "select * from sqlite_master";
			string dropcommand = "DROP INDEX ChannelTextMessageServerChannelIdX ;";

			List<tabledata> result = connection.Connection.Query<tabledata>(query);
			if (result.Count > 0)
			{
				foreach(tabledata one in result)
                {
					LogManager.Debug(one.tbl_name + " " + one.sql);
				}
			}

			connection.Connection.Execute(dropcommand);

			result = connection.Connection.Query<tabledata>(query);
			if (result.Count > 0)
			{
				foreach (tabledata one in result)
				{
					LogManager.Debug(one.tbl_name + " " + one.sql);
					if(one.tbl_name == "dbstat")
                    {
						LogManager.Debug("we have a dbstat table");
                    }
				}
			}

		}

		/// <summary>
		/// Adds Caption to SharedMedia when absent, using the same read-then-alter pattern as the
		/// other checks.
		/// </summary>
		private void CheckSharedMediaTable(IDatabaseConnection connection)
		{
			string query = "select * from sqlite_master where tbl_name = 'SharedMedia'";
			string altercommand = "ALTER TABLE SharedMedia ADD COLUMN Caption VARCHAR NULL ;";

			try
			{
				LogManager.Debug("Check of Shared Media Table for Caption");
				List<tabledata> result = connection.Connection.Query<tabledata>(query);
				if (result.Count > 0)
				{
					if (!result[0].sql.Contains("Caption"))
					{
						LogManager.Error("Caption field not found in SHared Media Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand);
						LogManager.Debug("Caption field added to the SharedMedia Table");
					}
					else
					{
						LogManager.Debug("Caption field already in the SharedMedia Table");
					}
				}
				else
				{
					LogManager.Debug("No records were obtained for the SharedMedia table");
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("Error during SharedMedia Table check.", ex);
			}
		}

		/// <summary>
		/// Adds HL7Data to PatientGroupChannel when absent. It runs after CreateTable, so the
		/// table's sqlite_master row is normally present.
		/// </summary>
		private void CheckPatienCaseTable(IDatabaseConnection connection)
		{
			string query = "select * from sqlite_master where tbl_name = 'PatientGroupChannel'";
			string altercommand = "ALTER TABLE PatientGroupChannel ADD COLUMN HL7Data VARCHAR NULL ;";

			try
			{
				LogManager.Debug("Check of PatientGroupChannel Table for HL7Data");
				List<tabledata> result = connection.Connection.Query<tabledata>(query);
				if (result.Count > 0)
				{
					if (!result[0].sql.Contains("HL7Data"))
					{
						LogManager.Error("HL7Data field not found inPatientGroupChannel Table ALTER THE TABLE");
						connection.Connection.Execute(altercommand);
						LogManager.Debug("HL7Data field added to the PatientGroupChannel Table");
					}
					else
					{
						LogManager.Debug("HL7Data field already in the PatientGroupChannel Table");
					}
				}
				else
				{
					LogManager.Debug("No records were obtained for the PatientGroupChannel table");
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("Error during PatientGroupChannel Table check.", ex);
			}
		}
	}


	/// <summary>
	/// Creates only the recipient table, on a connection kept from construction. It issues the same
	/// CreateTable call that InitializeDatabase.Execute makes on its second connection.
	/// </summary>
	public class InitializeDatabaseMR
	{
		/// <summary>
		/// Set once in the constructor and used by each Execute call.
		/// </summary>
		IDatabaseConnection _connection;

		public InitializeDatabaseMR(IDatabaseConnection connection)
		{
			_connection = connection;
		}

		public void Execute()
		{
			_connection.Connection.CreateTable<ChannelMessageRecipientRecord>();
		}
	}
}
