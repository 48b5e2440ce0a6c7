/*
 * Opens an encrypted SQLite database by trying two cipher configurations in turn: first the
 * default, then one with cipher_compatibility 3. The one that can read the schema is recorded in
 * UserTokenStore under "DBOT" as "2" or "1". If both fail, the connection is rebuilt along the
 * last recorded route only to run integrity checks and log them, and then an exception is raised.
 * Instances come only from GetDatabaseConnection, which holds a static lock so that only one open
 * sequence runs at a time. Dispose closes the connection and clears it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using SQLite;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Application;
using Sentry;
using Sentry.Protocol;

namespace Lanveria.Mobile.Mothership.Infrastructure.Database
{
    public class SqlLiteDatabaseConnection : IDatabaseConnection, IDisposable
    {
        /// <summary>
        /// Set to null by Dispose and on the failure paths. A constructed instance always holds an
        /// open connection here until it is disposed.
        /// </summary>
        public SQLiteConnection Connection { get; set; }

        /// <summary>
        /// Assigned only as the last step of a successful constructor, so it is never null on an
        /// instance that GetDatabaseConnection returns.
        /// </summary>
        public object SyncRoot { get; set; }

        /// <summary>
        /// Read only after the first, default-settings open. It is not refreshed when the
        /// compatibility-3 retry is used.
        /// </summary>
        public string CipherVersion { get; set; }

        private SqlLiteDatabaseConnection(string databasePath, string license, string key, string storedcipherversion)
        {
            // -1 is the failure sentinel. A count(*) can never be negative, so any value of 0 or
            // more means the read worked.
            int result = -1;

            // Captured before any open attempt, so diagnostics list the matching "lanveria*.*"
            // files in the top-level directory as they were at the start.
            var databaseFiles = Directory.GetFiles(Path.GetDirectoryName(databasePath), "lanveria*.*", SearchOption.TopDirectoryOnly);
            try
            {
                // Any exception while building this log line is swallowed, for example a key or
                // license shorter than five characters. Logging therefore never stops the open.
                LogManager.Debug("Opening DB File: " + databasePath + " hash : " + (string.IsNullOrEmpty(key) ? "Empty key" : key.Substring(key.Length - 5)) + " license : " + license.Substring(license.Length - 5) + " expected type: " + Ioc.Get<UserTokenStore>().GetEntry("DBOT"));
            }
            catch (Exception ex)
            {

            }

            // Opening does not check the key. A wrong key or an incompatible format shows up only
            // at the first real read, further down.
            Connection = new SQLiteConnection(new SQLiteConnectionString(databasePath, true, key));
            Connection.ExecuteScalar<int>(string.Format("PRAGMA cipher_license = '{0}'", EscapeSqlLiteral(license)));

            //Debug cipher reporting
            CipherVersion = Connection.ExecuteScalar<string>("PRAGMA cipher_version;");

            // Temp code to handle Xamrin 3 migration
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // Reading sqlite_master forces the first page to be decrypted. This query is
                // therefore the actual test of whether the default cipher settings fit the file.
                result = Connection.ExecuteScalar<int>("Select count(*) from sqlite_master;");
                sw.Stop();
                LogManager.Debug($"Time to run version 2 schema_version {sw.ElapsedMilliseconds} ms");
            }
            catch (Exception ex)
            {
                result = -1;
                LogManager.Error(ex.Message, ex);
                LogManager.Debug($"Using Type 2 : ex: {ex.Message}, dbpath: {databasePath}, key: {(string.IsNullOrEmpty(key) ? "Empty key" : key.Substring(key.Length - 5))} {key.Length}, license: {license.Length}, exists: {File.Exists(databasePath)} cipher: {CipherVersion}");
            }
            // Any non-negative count means the default settings read the file, and "2" is stored
            // as the route.
            if (result != -1)
            {
                // This is a type 2 database
                Ioc.Get<UserTokenStore>().SaveEntry("DBOT", "2");
            }
            else
            {
                //try version 1
                Connection.Close();
                Connection.Dispose();
                Connection = null;
                Thread.Sleep(100);
                // postKeyAction runs after the key is applied, so compatibility 3 is in force
                // before any page is read.
                Connection = new SQLiteConnection(new SQLiteConnectionString(databasePath, true, key, postKeyAction: (db) =>
                {
                    db.Execute("PRAGMA cipher_compatibility = 3;");
                    LogManager.Debug("In postKeyaction settting compatability");
                }));

                // The license has to be set again because the previous connection, which held it,
                // was disposed.
                Connection.ExecuteScalar<int>(string.Format("PRAGMA cipher_license = '{0}'", EscapeSqlLiteral(license)));
                try
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    result = Connection.ExecuteScalar<int>("Select count(*) from sqlite_master;");
                    sw.Stop();
                    LogManager.Debug($"Time to run version 1 schema_version {sw.ElapsedMilliseconds} ms");
                }
                catch (Exception ex)
                {
                    result = -1;
                    LogManager.Error(ex.Message, ex);
                    LogManager.Debug($"Using Type 1 : ex: {ex.Message}, dbpath: {databasePath}, key: {(string.IsNullOrEmpty(key) ? "Empty key" : key.Substring(key.Length - 5))} {key.Length}, license: {license.Length}, exists: {File.Exists(databasePath)} cipher: {CipherVersion}");
                    SentrySdk.CaptureException(ex);
                    SentrySdk.CaptureMessage($"Failed Type 1 & 2 : ex: {ex.Message}, dbpath: {databasePath}, key: {key.Length}, license: {license.Length}, exists: {File.Exists(databasePath)} cipher: {CipherVersion}", SentryLevel.Error);
                }
                // This is the same success test as above. Only an exception in the retry leaves
                // result at -1.
                if (result > -1)
                {
                    //Success with type 1 database           
                    Ioc.Get<UserTokenStore>().SaveEntry("DBOT", "1");
                }
                else
                {
                    // Nope, failed with both
                    Connection.Close();
                    Connection.Dispose();
                    Connection = null;
                    LogIntegratyCheckData(databasePath, license, key, databaseFiles);
                    // result is always -1 at this point, so the message always reports -1.
                    throw new Exception(string.Format("Unable to open Database {0} from failed open type 1 & 2", result));
                }
            }
            SyncRoot = new object ();
        }

        /// <summary>
        /// A null input returns null. string.Format then renders it as an empty literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Uses the "DBOT" route saved by an earlier successful open, because the current failed
        /// attempt saved nothing. If the entry is empty or is neither "1" nor "2", this does
        /// nothing and returns normally.
        /// </summary>
        private void LogIntegratyCheckData(string databasePath, string license, string key, string[] files)
        {
            var dbRouteStored = Ioc.Get<UserTokenStore>().GetEntry("DBOT");
            if (!string.IsNullOrEmpty(dbRouteStored))
            {
                try
                {
                    List<string> buffer = new List<string>();
                    List<string> secbuffer = new List<string>();
                    Connection?.Close();
                    Connection?.Dispose();
                    Connection = null;
                    switch (dbRouteStored)
                    {
                        case "2":
                            Connection = new SQLiteConnection(new SQLiteConnectionString(databasePath, true, key));
                            Connection.ExecuteScalar<int>(string.Format("PRAGMA cipher_license = '{0}'", EscapeSqlLiteral(license)));
                            // This runs outside the inner try. If it fails, the exception goes to
                            // the outer catch, which logs it and rethrows.
                            var list_integerity = Connection.QueryScalars<string>("PRAGMA cipher_integrity_check;");
                            try
                            {
                                // Only the plain integrity check is guarded. If it fails, the
                                // error text is logged in place of its result lines.
                                buffer = Connection.QueryScalars<string>("PRAGMA integrity_check");
                            }
                            catch (Exception ex)
                            {
                                buffer.Add(ex.Message);
                                LogManager.Error(ex.Message, ex);
                            }
                            // Only the first five cipher-check lines are logged, so a long list of
                            // page failures stays short.
                            LogManager.Error($"Type 2 : integerity check : " + $"\ncipher : {string.Join("\n", list_integerity.Take(5))} " + $"\nsql : {string.Join("\n", buffer)} " + $"\nfiles : {string.Join("\n", files)} " + $"\nhash : {key.Substring(key.Length - 5)}: " + $"\n");
                            // Any cipher-check line that reports an HMAC page failure is taken to
                            // mean a wrong key. The exception passes through the outer catch and
                            // out of the constructor.
                            if (!string.IsNullOrEmpty(list_integerity.FirstOrDefault(x => x.Contains("HMAC verification failed for page"))))
                            {
                                throw new LanveriaDBInvalidKeyException("Possible invalid key");
                            }
                            break;
                        case "1":
                            // This mirrors the type-2 case but applies the same compatibility-3
                            // postKeyAction as the constructor's retry, so the checks run under
                            // the route that last worked.
                            Connection = new SQLiteConnection(new SQLiteConnectionString(databasePath, true, key, postKeyAction: (db) =>
                            {
                                db.Execute("PRAGMA cipher_compatibility = 3;");
                                LogManager.Debug("In postKeyaction settting compatability");
                            }));
                            Connection.ExecuteScalar<int>(string.Format("PRAGMA cipher_license = '{0}'", EscapeSqlLiteral(license)));
                            var list_secintegerity = Connection.QueryScalars<string>("PRAGMA cipher_integrity_check;");
                            try
                            {
                                secbuffer = Connection.QueryScalars<string>("PRAGMA integrity_check");
                            }
                            catch (Exception ex)
                            {
                                secbuffer.Add(ex.Message);
                                LogManager.Error(ex.Message, ex);
                            }
                            LogManager.Error($"Type 1 : integerity check : " + $"\ncipher : {string.Join("\n", list_secintegerity.Take(5))} " + $"\nsql : {string.Join("\n", secbuffer)} " + $"\nfiles : {string.Join("\n", files)} " + $"\nhash : {key.Substring(key.Length - 5)}: " + $"\n");
                            if (!string.IsNullOrEmpty(list_secintegerity.FirstOrDefault(x => x.Contains("HMAC verification failed for page"))))
                            {
                                throw new LanveriaDBInvalidKeyException("Possible invalid key");
                            }
                            break;
                    }


                }
                catch (Exception ex)
                {                    
                    LogManager.Error(ex.Message, ex);
                    // A bare throw keeps the original stack trace and the exception type,
                    // including LanveriaDBInvalidKeyException.
                    throw;
                }
            }
        }

        /// <summary>
        /// The private constructor closes, reopens and writes "DBOT". The lock keeps two threads
        /// from doing this at the same time.
        /// </summary>
        public static SqlLiteDatabaseConnection GetDatabaseConnection(string databasePath, string license, string key, string cipherversion)
        {
            lock (CreationLock)
            {
                return new SqlLiteDatabaseConnection(databasePath, license, key, cipherversion);
            }            
        }

        #region IDisposable Support
        private bool disposedValue;

        /// <summary>
        /// disposedValue makes repeated calls do nothing. When disposing is false, the only effect
        /// is to mark the instance as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    LogManager.Debug("In SqlListeDataqBaseConnection Dispose {disposing}");
                    Connection?.Close();
                    Connection?.Dispose();
                    if (Connection != null)
                    {
                        Connection = null;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// This lock is static, so one lock is shared by every instance and by all
        /// GetDatabaseConnection calls.
        /// </summary>
        static readonly object CreationLock = new object();
    }


}
