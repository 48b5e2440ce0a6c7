/*
 * Runs SQLiteNetDataService against a new temporary database file, checking that added rows come
 * back from Query and that DeleteAll empties it.
 */
using System;
using System.IO;
using TestDBCreate;
using Xunit;

// Tests share static state (Forms, Ioc), so the assembly runs them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lanveria.Tests
{
    public class TestDBCreateTests
    {
        [Fact]
        public void DataServiceAddsQueriesAndDeletesAll()
        {
            // The "N" format GUID makes each run's file name unique, so the count of two rows
            // below isn't thrown off by earlier data.
            string file = Path.Combine(Path.GetTempPath(), $"testdb{Guid.NewGuid():N}.db");
            var service = new SQLiteNetDataService(file, "licence'text", "key");

            service.Add("a1", "b1", new DateTime(2020, 1, 2));
            service.Add("a2", "b2", new DateTime(2021, 3, 4));

            string rows = service.Query();
            // Empty entries are dropped, so a trailing newline doesn't count as a row.
            Assert.Equal(2, rows.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.Contains("a:a1 b:b1", rows);
            Assert.Contains("a:a2 b:b2", rows);
            Assert.Null(service.CipherVersion);
            Assert.Null(service.CipherFipsStatus);

            service.DeleteAll();
            // An empty table has to give an empty string, not a blank line.
            Assert.Equal("", service.Query());
        }
    }
}
