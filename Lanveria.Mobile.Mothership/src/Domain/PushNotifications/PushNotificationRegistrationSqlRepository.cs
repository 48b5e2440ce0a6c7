/*
 * Reads and writes push notification registrations stored in SQLite, one row per server channel
 * id. It translates between PushNotificationRegistrationRecord rows and
 * PushNotificationRegistration objects. Each method holds the base class's _syncroot lock around
 * its database work, so calls from different threads do not interleave on the connection. Reads
 * log failures and return null, while Save logs and rethrows, so callers see write errors. A null
 * from Get can therefore mean either no row or a failed query.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lanveria.Mobile.Mothership.Domain.PushNotifications
{
    public class PushNotificationRegistrationSqlRepository : SqlRepositoryBase<PushNotificationRegistrationRecord>, PushNotificationRegistrationRepository
    {
        public PushNotificationRegistrationSqlRepository(IDatabaseConnection connection) : base(connection) { }

        /// <summary>
        /// Gets a particular Channel's push notification registration, if it exists
        /// </summary>
        /// <param name="serverChannelId">The channel</param>
        /// <returns>PushNotificationRegistration or null</returns>
        public PushNotificationRegistration Get(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // ServerChannelId is the primary key, so at most one record can match.
                    var registration = _connection.Find<PushNotificationRegistrationRecord>(n => n.ServerChannelId == serverChannelId);
                    if (registration != null)
                        return new PushNotificationRegistration(registration);
                    return null;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Gets all Channel push notification registrations
        /// </summary>
        /// <returns>list of PushNotificationRegistration, or null on failure</returns>
        public List<PushNotificationRegistration> GetAll()
        {
            try
            {
                lock (_syncroot)
                {
                    // The whole list is built inside the lock; an empty table yields an empty
                    // list, and only an exception yields null.
                    return _connection.Table<PushNotificationRegistrationRecord>().Select(n => new PushNotificationRegistration(n)).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Saves a channel push notification registration
        /// </summary>
        /// <param name="registration">PushNotificationRegistration to save</param>
        public void Save(PushNotificationRegistration registration)
        {
            try
            {
                lock (_syncroot)
                {
                    // Thrown inside the try, so this argument error is also logged before being
                    // rethrown; a null registration throws a NullReferenceException here and takes
                    // the same path.
                    if (string.IsNullOrEmpty(registration.ServerChannelId))
                        throw new ArgumentException("Cannot save channel with null Id");
                    // Looks the row up first to choose between Insert and Update. A plain Insert
                    // would fail on a channel id that already exists as the primary key.
                    var currentRecord = _connection.Find<PushNotificationRegistrationRecord>(n => n.ServerChannelId == registration.ServerChannelId);
                    var newRecord = new PushNotificationRegistrationRecord(registration.ServerChannelId, registration.RegisteredToken);
                    // Example: saving channel A with token T1 and then A with T2 inserts once and
                    // then updates by primary key, leaving one row holding T2.
                    if (currentRecord == null)
                        _connection.Insert(newRecord);
                    else
                        _connection.Update(newRecord);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Uses a bare throw so the caller receives the original exception and stack trace.
                throw;
            }
        }
    }
}
