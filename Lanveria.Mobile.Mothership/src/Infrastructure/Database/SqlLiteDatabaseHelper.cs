/*
 * Re-keys a SQLCipher database file by exporting its contents into a keyed copy and moving that
 * copy over the original. The public RekeyDatabase backs the file up, then has the private
 * overload open it with an empty key argument, attach the new keyed file and run sqlcipher_export
 * into it. Afterwards it closes that copy, overwrites the original with it, reopens the original
 * with the key and deletes the backup.
 */
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Database
{
    public static class SqlLiteDatabaseHelper
    {
        /// <summary>
        /// Doubles single quotes so a path or key containing one stays inside the quoted SQL
        /// literal; null passes through unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        private static SqlLiteDatabaseConnection RekeyDatabase(string databasePath, string LICENSE_KEY, string databaseKey, string encryptedDatabasePath)
        {
            using (SqlLiteDatabaseConnection connection = SqlLiteDatabaseConnection.GetDatabaseConnection(databasePath, LICENSE_KEY, "", ""))
            {
                connection.Connection.ExecuteScalar<string>("ATTACH DATABASE '" + EscapeSqlLiteral(encryptedDatabasePath) + "' as encrypted KEY '" + EscapeSqlLiteral(databaseKey) + "';");
                connection.Connection.ExecuteScalar<string>("SELECT sqlcipher_export('encrypted');");
                connection.Connection.Execute("DETACH DATABASE encrypted");
            }

            return SqlLiteDatabaseConnection.GetDatabaseConnection(encryptedDatabasePath, LICENSE_KEY, databaseKey, "");
        }

        public static SqlLiteDatabaseConnection RekeyDatabase(string databasePath, string LICENSE_KEY, string databaseKey)
        {
            // For /data/app.db the backup is /data/app.bak and the keyed copy /data/app-key.db,
            // and stale files at either path are deleted first. The backup is removed only at the
            // end, so it remains if any earlier step throws.
            string backupPath = System.IO.Path.ChangeExtension(databasePath, "bak");

            if (System.IO.File.Exists(backupPath))
                System.IO.File.Delete(backupPath);

            System.IO.File.Copy(databasePath, backupPath, true);

            string filename = System.IO.Path.GetFileNameWithoutExtension(databasePath);
            string encryptedDatabasePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(databasePath) ?? "", filename + "-key.db");

            if (System.IO.File.Exists(encryptedDatabasePath))
                System.IO.File.Delete(encryptedDatabasePath);

            SqlLiteDatabaseConnection newconnection = SqlLiteDatabaseHelper.RekeyDatabase(databasePath, LICENSE_KEY, databaseKey, encryptedDatabasePath);

            if (newconnection == null)
                return null;

            newconnection.Dispose();
            newconnection = null;

            System.Threading.Thread.Sleep(100);

            System.IO.File.Copy(encryptedDatabasePath, databasePath, true);

            if (System.IO.File.Exists(encryptedDatabasePath))
                System.IO.File.Delete(encryptedDatabasePath);

            newconnection =  SqlLiteDatabaseConnection.GetDatabaseConnection(databasePath, LICENSE_KEY, databaseKey, "");

            if (System.IO.File.Exists(backupPath))
                System.IO.File.Delete(backupPath);

            return newconnection;
        }
    }
}
