/*
 * Opens an encrypted SQLite database through sqlite-net and keeps one connection for all calls on
 * the T1 table. The constructor must finish first: it passes the key when opening, sets the cipher
 * license, creates T1 if needed and records the cipher version and FIPS status. Add, Query and
 * DeleteAll then insert, list and clear rows.
 */
using System;
using System.Text;

namespace TestDBCreate
{
    public class SQLiteNetDataService
    {
        private SQLite.SQLiteConnection _connection;
        public string Filename { get; set; }
        public string CipherVersion { get; set; }
        public string CipherFipsStatus { get; set; }

        public SQLiteNetDataService(string filename, string license, string key)
        {
            Filename = filename;
            _connection = new SQLite.SQLiteConnection(new SQLite.SQLiteConnectionString(filename, true, key));
            // Single quotes are doubled so a license containing an apostrophe stays inside the SQL
            // string literal.
            _connection.ExecuteScalar<int>($"PRAGMA cipher_license = '{license?.Replace("'", "''")}'");
            _connection.CreateTable<T1>();
            CipherVersion = _connection.ExecuteScalar<string>("PRAGMA cipher_version;");
            CipherFipsStatus = _connection.ExecuteScalar<string>("PRAGMA cipher_fips_status;");
        }

        public void Add(string a, string b, DateTime c)
        {
            // Each row gets a fresh GUID string as Id.
            _connection.Insert(new T1()
            {
                Id = Guid.NewGuid().ToString(),
                A = a,
                B = b,
                C = c
            });

        }
        public string Query()
        {
            var sb = new StringBuilder();
            var result = _connection.Query<T1>("select * from T1;");
            foreach (var i in result)
            {
                // Each row becomes one line of text.
                sb.Append($"Id:{i.Id} a:{i.A} b:{i.B} c:{i.C}{Environment.NewLine}");
            }
            return sb.ToString();
        }

        public void DeleteAll()
        {
            _connection.DeleteAll<T1>();
        }
    }
}
