/*
 * Copies every image message into SharedImage, along with its cached thumbnail and full-image file
 * paths, and then points each message at its new row. Both statements run while holding the
 * connection's SyncRoot lock. Exceptions are logged and not rethrown, so the method returns true
 * either way.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Upgrade.Upgrades
{
	public class Upgrade_1
	{

		public static bool Upgrade(IDatabaseConnection databaseConnection)
		{
			try
			{
				lock (databaseConnection.SyncRoot)
				{

					// The LEFT JOINs keep messages that have no cached file, and their paths
					// become NULL. OriginalMessageId records the source message so the update
					// below can find the row.
					var sql =
						@"INSERT INTO SharedImage (ThumbUrl, ImageUrl, ThumbLocalPath, ImageLocalPath, EncryptionKey, ChannelId, OriginalMessageId) 
SELECT ThumbUrl, ImageUrl, B.FilePath AS ThumbLocalPath, C.FilePath AS ImageLocalPath, ImageEncryptionKey AS EncryptionKey, ChannelId, A.Id as MessageId FROM ChannelImageMessage A 
LEFT JOIN ImageCachedFile B 
	ON A.Id = B.MessageId AND B.ImageType = 'Thumb'
LEFT JOIN ImageCachedFile C 
	ON A.Id = C.MessageId AND C.ImageType = 'Image';";

					//sqlite does not support: update xxx from(select) as C; thus referencing select directly)
					var sqlUpdateSharedImageIds = @"UPDATE ChannelImageMessage SET SharedImageId = (SELECT Id from SharedImage B WHERE B.OriginalMessageId = ChannelImageMessage.Id LIMIT 1 );";

					// The insert must run first, because the update looks up the new rows by
					// OriginalMessageId. LIMIT 1 keeps the subquery scalar if several rows share
					// that id.
					databaseConnection.Connection.CreateCommand(sql).ExecuteNonQuery();
					databaseConnection.Connection.CreateCommand(sqlUpdateSharedImageIds).ExecuteNonQuery();

				}

			}
			catch (Exception error)
			{
				LogManager.Error(error.Message, error);
			}

			// Reached whether or not the statements succeeded.
			return true;
		}
	}
}
