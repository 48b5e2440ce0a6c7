/*
 * Moves rows from seven older image tables in a SQLite database into their media counterparts,
 * then drops each old table. Upgrade holds the connection's SyncRoot lock for the whole run and
 * hands each pair of scripts to MigrateTable. MigrateTable skips a table that no longer exists and
 * otherwise copies and drops it inside one transaction. Migrated tables are gone afterwards, so
 * running the upgrade again only retries tables that failed, and a failure in one table leaves the
 * others unaffected.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Upgrade.Upgrades
{
    public class Upgrade_3
    {
        /// <summary>
        /// Returns true in every case, even when a table failed or an exception escaped; failures
        /// appear only in the log.
        /// </summary>
        public static bool Upgrade(IDatabaseConnection databaseConnection)
        {
            try
            {
                // Other code that locks the same SyncRoot waits until all seven tables are done.
                lock (databaseConnection.SyncRoot)
                {
                    // The target tables must already exist, because INSERT INTO does not create
                    // them. SharedImageId feeds SharedMediaId, and Filename and Caption have no
                    // old counterpart, so they are filled with null.
                    string sChannelImageMessageQuery = " INSERT INTO ChannelMediaMessage(Id, State, ChannelId, ServerChannelId, SenderUserId, " +
                        "TimeSent, TimeReceived, Filename, Caption,SharedMediaId)  SELECT Id, State, ChannelId, ServerChannelId, SenderUserId, TimeSent," +
                        "TimeReceived, null,null, SharedImageId FROM ChannelImageMessage; ";
                    string sChannelImageMessageDeleteQuery = " DROP TABLE ChannelImageMessage; ";
                    MigrateTable(databaseConnection, "ChannelImageMessage", sChannelImageMessageQuery, sChannelImageMessageDeleteQuery);

                    // The old pinned rows supply no State column, so every copied row gets the
                    // literal 'Sent'.
                    string sPinnedMessageQuery = " INSERT INTO ChannelPinnedMediaMessage(Id,ChannelId,ServerChannelId,SenderUserId,TimeSent,TimeReceived,SharedMediaId" +
                        ",State,PinTitle)  " +
                        "SELECT Id,ChannelId,ServerChannelId,SenderUserId,TimeSent,TimeReceived,SharedImageId,'Sent',PinTitle " +
                        "FROM ChannelPinnedImageMessage;";
                    string sPinnedMessageDeleteQuery = "DROP TABLE ChannelPinnedImageMessage;";
                    MigrateTable(databaseConnection, "ChannelPinnedImageMessage", sPinnedMessageQuery, sPinnedMessageDeleteQuery);

                    string sPinnedRemovedMessageQuery = " INSERT INTO ChannelPinnedMediaRemovedMessage(Id,OriginalPinnedMessageId,ChannelId,ServerChannelId,SenderUserId,TimeSent,TimeReceived" +
                        ",State,PinTitle)  " +
                        "SELECT Id,OriginalPinnedMessageId,ChannelId,ServerChannelId,SenderUserId,TimeSent,TimeReceived,'Sent',PinTitle " +
                        "FROM ChannelPinnedImageRemovedMessage;";
                    string sPinnedRemovedMessageDeleteQuery = " DROP TABLE ChannelPinnedImageRemovedMessage;";
                    MigrateTable(databaseConnection, "ChannelPinnedImageRemovedMessage", sPinnedRemovedMessageQuery, sPinnedRemovedMessageDeleteQuery);

                    string sImageTagQuery = " INSERT INTO MediaTag(Id, Title)  SELECT Id, Title FROM ImageTag;";
                    string sImageTagDeleteQuery = " DROP TABLE ImageTag;";
                    MigrateTable(databaseConnection, "ImageTag", sImageTagQuery, sImageTagDeleteQuery);

                    string sPinnedImageQuery = " INSERT INTO PinnedMedia(Id, MessageId, ChannelId, Title, SharedMediaId) " +
                        " SELECT Id, MessageId, ChannelId, Title, SharedImageId From PinnedImage;";
                    string sPinnedImageDeleteQuery = " DROP TABLE PinnedImage;";
                    MigrateTable(databaseConnection, "PinnedImage", sPinnedImageQuery, sPinnedImageDeleteQuery);

                    // ImageUrl and ImageLocalPath become ContentUrl and ContentLocalPath. Every
                    // copied row gets MimeType 'image/png' and a null Filename.
                    string sSharedImageQuery = " INSERT INTO SharedMedia(Id, ChannelId, ThumbUrl, ContentUrl, ThumbLocalPath, " +
                        "ContentLocalPath, EncryptionKey, EncryptionKeyVersion, OriginalMessageId, MimeType, Filename)" +
                        " SELECT Id, ChannelId, ThumbUrl, ImageUrl, ThumbLocalPath, ImageLocalPath, EncryptionKey, EncryptionKeyVersion," +
                        " OriginalMessageId, 'image/png', null" +
                        " FROM SharedImage;";
                    string sSharedImageDeleteQuery = " DROP TABLE SharedImage;";
                    MigrateTable(databaseConnection, "SharedImage", sSharedImageQuery, sSharedImageDeleteQuery);

                    string sTaggedImageQuery = " INSERT INTO TaggedMedia(Id, SharedMediaId, MediaTagId)" +
                        " SELECT Id, SharedImageId, ImageTagId FROM TaggedImage;";
                    string sTaggedImageDeleteQuery = " DROP TABLE TaggedImage;";
                    MigrateTable(databaseConnection, "TaggedImage", sTaggedImageQuery, sTaggedImageDeleteQuery);
                }
            } catch (System.Exception e)
            {
                LogManager.Error($"{e.Message}", e);
            }
            return true;
        }

        private static void MigrateTable(IDatabaseConnection databaseConnection, string sourceTableName, string migrationScript, string deleteScript)
        {
            try
            {
                // sqlite_master lists the database's schema objects, and the ? binds the table
                // name. A count of 0 means the table is already gone, so its migration is skipped.
                string sCheckOldTableExistQuery = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = ?";
                int iResult = databaseConnection.Connection.CreateCommand(sCheckOldTableExistQuery, sourceTableName).ExecuteScalar<int>();

                if (iResult > 0)
                {
                    try
                    {
                        // Copy and drop share one transaction, so a failed drop also undoes the
                        // copy and the old table stays for a later run. Without the transaction,
                        // the same rows could be copied twice.
                        databaseConnection.Connection.BeginTransaction();
                        databaseConnection.Connection.Execute(migrationScript);
                        databaseConnection.Connection.Execute(deleteScript);
                        databaseConnection.Connection.Commit();
                        LogManager.Debug($"Migrated {sourceTableName}");
                    }
                    catch (System.Exception e)
                    {
                        // After the rollback the error is logged and not rethrown, so Upgrade
                        // moves on to the next table.
                        databaseConnection.Connection.Rollback();
                        LogManager.Error($"{e.Message}", e);
                    }
                }
            }
            catch (System.Exception e)
            {
                // This outer catch covers a failed existence check or a failed rollback, and both
                // are only logged.
                LogManager.Error(e.Message, e);
            }
        }
    }
}
