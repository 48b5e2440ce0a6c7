/*
 * Removes what is stored locally for one network, using raw SQL run through the wrapped
 * connection's Connection, one table or one group of tables per method. The message, pinned media
 * and time token deletes find their rows through subqueries on the channel tables. They therefore
 * have to run before the methods that delete those channel rows, or the subqueries match nothing
 * and the rows stay behind. DeleteOrphanMessageRecipientRecords in turn removes recipient rows
 * only after the message rows they point to are gone. Each method logs and swallows its own
 * failure, so a failed step returns normally and gives its caller no signal.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Networks
{
    using System;

    using Lanveria.Mobile.Mothership.Domain.Networks;
    using Lanveria.Mobile.Mothership.Infrastructure.Database;
    using Lanveria.Mobile.Mothership.Infrastructure.Logging;

    public class NetworkTerminationSqlRepository : NetworkTerminationRepository
    {
        private readonly IDatabaseConnection _connection;

        public NetworkTerminationSqlRepository(IDatabaseConnection connection)
        {
            _connection = connection;
        }

        public void DeleteAllChannelTextMessages(string networkId)
        {
            try
            {
                // Each ? takes the network ID in order, which is why Execute gets four copies, one
                // for each subquery. UNION merges the channel IDs from the four channel tables;
                // for example, a network with two private message channels and one public group
                // channel gives three IDs to match.
                var term = "DELETE FROM ChannelTextMessage "
                           + " WHERE ChannelId in ("
                           + " SELECT Id FROM PrivateMessageChannel WHERE NetworkId = ? "
                           + " UNION "
                           + " SELECT Id FROM PrivateGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT Id FROM PatientGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT Id FROM PublicGroupChannel WHERE NetworkId = ? "
                           + " )";
                _connection.Connection.Execute(term, networkId, networkId, networkId, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllChannelMediaMessages(string networkId)
        {
            try
            {
                // Uses the same four channel tables and the same four bound arguments as the text
                // message delete, but applies them to media message rows.
                var term = "DELETE FROM ChannelMediaMessage WHERE ChannelId in ("
                           + " SELECT Id FROM PrivateMessageChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PrivateGroupChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PatientGroupChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PublicGroupChannel WHERE NetworkId = ?"
                           + " )";
                _connection.Connection.Execute(term, networkId, networkId, networkId, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllChannelPinnedMediaMessages(string networkId)
        {
            try
            {
                // Matches only private message, private group and patient group channels, so three
                // arguments are bound. Rows under public group channels are not matched by this
                // statement.
                var term = "DELETE FROM ChannelPinnedMediaMessage WHERE ChannelId in ("
                           + " SELECT Id FROM PrivateMessageChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PrivateGroupChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PatientGroupChannel WHERE NetworkId = ?"
                           + " )";
                _connection.Connection.Execute(term, networkId, networkId, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllChannelPinnedMediaRemovedMessages(string networkId)
        {
            try
            {
                // Uses the same three-table subquery and three bound arguments as the pinned media
                // message delete.
                var term = "DELETE FROM ChannelPinnedMediaRemovedMessage WHERE ChannelId in ("
                           + " SELECT Id FROM PrivateMessageChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PrivateGroupChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PatientGroupChannel WHERE NetworkId = ?"
                           + " )";
                _connection.Connection.Execute(term, networkId, networkId, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllPinnedMedia(string networkId)
        {
            try
            {
                // Clears the PinnedMedia table that PinnedMediaSqlRepository writes to, using the
                // same three channel tables as the pinned media message deletes.
                var term = "DELETE FROM PinnedMedia WHERE ChannelId in ("
                           + " SELECT Id FROM PrivateMessageChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PrivateGroupChannel WHERE NetworkId = ?"
                           + " UNION "
                           + " SELECT Id FROM PatientGroupChannel WHERE NetworkId = ?"
                           + " )";
                _connection.Connection.Execute(term, networkId, networkId, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteOrphanMessageRecipientRecords()
        {
            try
            {
                // Keeps a recipient row only while its MessageId still appears among the media or
                // text message IDs. Run after the message deletes, it removes the recipients those
                // deletes left behind. It takes no network ID, so it works on the whole table.
                var term = "DELETE FROM ChannelMessageRecipient WHERE MessageId NOT IN "
                           + "(SELECT Id FROM ChannelMediaMessage UNION "
                           + " Select Id FROM ChannelTextMessage)";
                _connection.Connection.Execute(term);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllPubnubTimeTokensForChannels(string networkId)
        {
            try
            {
                // Matches ChannelName against each table's ServerChannelId instead of Id. It
                // covers six channel tables, including sync and private user channels, so six
                // copies of the network ID are bound, one per ?.
                var term = "DELETE FROM PubNubChannelTimeToken "
                           + " WHERE ChannelName in ("
                           + " SELECT ServerChannelId FROM PrivateMessageChannel WHERE NetworkId = ? "
                           + " UNION "
                           + " SELECT ServerChannelId FROM PrivateGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT ServerChannelId FROM PatientGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT ServerChannelId FROM PublicGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT ServerChannelId FROM SyncChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT ServerChannelId FROM PrivateUserChannel WHERE NetworkId = ? "
                           + " )";
                _connection.Connection.Execute(term, networkId, networkId, networkId, networkId, networkId, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllPublicGroupChannels(string networkId)
        {
            try
            {
                var groupTerm = "DELETE FROM PublicGroupChannel WHERE NetworkId = ?";
                // Clears only the channel rows; unlike the private and patient group deletes, it
                // has no member table step.
                _connection.Connection.Execute(groupTerm, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllPrivateMessageChannels(string networkId)
        {
            try
            {
                var channelTerm = "DELETE FROM PrivateMessageChannel WHERE NetworkId = ?";
                _connection.Connection.Execute(channelTerm, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllPrivateGroupChannels(string networkId)
        {
            try
            {
                // Member rows are matched through the group's ServerChannelId. They are deleted
                // first because the subquery reads PrivateGroupChannel; reversing the two Execute
                // calls would leave the members in place.
                var groupMemberTerm =
                    "DELETE FROM PrivateGroupChannelMember WHERE ChannelId in ( SELECT ServerChannelId FROM PrivateGroupChannel WHERE NetworkId = ?)";
                var groupTerm = "DELETE FROM PrivateGroupChannel WHERE NetworkId = ?";
                // Both statements share one try block, so if the member delete throws, the group
                // delete below is skipped.
                _connection.Connection.Execute(groupMemberTerm, networkId);
                _connection.Connection.Execute(groupTerm, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllPatientGroupChannels(string networkId)
        {
            try
            {
                // Follows the same member-then-group order as the private group delete, for the
                // same reason.
                var groupMemberTerm =
                    "DELETE FROM PatientGroupChannelMember WHERE ChannelId in ( SELECT ServerChannelId FROM PatientGroupChannel WHERE NetworkId = ?)";
                var groupTerm = "DELETE FROM PatientGroupChannel WHERE NetworkId = ?";
                _connection.Connection.Execute(groupMemberTerm, networkId);
                _connection.Connection.Execute(groupTerm, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllSyncChannels(string networkId)
        {
            try
            {
                // A single-table delete, but the time token delete reads SyncChannel, so it must
                // run before this one.
                var channelTerm = "DELETE FROM SyncChannel WHERE NetworkId = ?";
                _connection.Connection.Execute(channelTerm, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllPrivateUserChannels(string networkId)
        {
            try
            {
                // A single-table delete; the time token delete reads PrivateUserChannel too, so it
                // must run before this one.
                var channelTerm = "DELETE FROM PrivateUserChannel WHERE NetworkId = ?";
                _connection.Connection.Execute(channelTerm, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void ClearEventStream()
        {
            try
            {
                // Keeps every event at or after the lowest cursor of any listener; for example,
                // cursors 40 and 55 delete the IDs below 40. With no listener rows, MIN yields
                // NULL, the comparison is never true, and nothing is deleted. The statement is not
                // limited to one network.
                var term = "DELETE FROM EventStream WHERE ID < (SELECT MIN(CursorPosition) FROM EventStreamListener)";
                _connection.Connection.Execute(term);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllNetworkUsers(string networkId)
        {
            try
            {
                // Removes only the user rows of this network, with the network ID bound to the
                // single placeholder.
                var term = "DELETE FROM NetworkUser WHERE NetworkId = ?";
                _connection.Connection.Execute(term, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllChannelInteractiveMessages(string networkId)
        {
            try
            {
                // Uses the same four-table subquery and four bound arguments as the text message
                // delete, applied to interactive message rows.
                var term = "DELETE FROM ChannelInteractiveMessage "
                           + " WHERE ChannelId in ("
                           + " SELECT Id FROM PrivateMessageChannel WHERE NetworkId = ? "
                           + " UNION "
                           + " SELECT Id FROM PrivateGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT Id FROM PatientGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT Id FROM PublicGroupChannel WHERE NetworkId = ? "
                           + " )";
                _connection.Connection.Execute(term, networkId, networkId, networkId, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void DeleteAllChannelContactSharingMessages(string networkId)
        {
            try
            {
                // Uses the same four-table subquery and four bound arguments again, here applied
                // to contact sharing message rows.
                var term = "DELETE FROM ChannelContactSharingMessage "
                           + " WHERE ChannelId in ("
                           + " SELECT Id FROM PrivateMessageChannel WHERE NetworkId = ? "
                           + " UNION "
                           + " SELECT Id FROM PrivateGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT Id FROM PatientGroupChannel WHERE NetworkId = ? "
                           + " UNION"
                           + " SELECT Id FROM PublicGroupChannel WHERE NetworkId = ? "
                           + " )";
                _connection.Connection.Execute(term, networkId, networkId, networkId, networkId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}
