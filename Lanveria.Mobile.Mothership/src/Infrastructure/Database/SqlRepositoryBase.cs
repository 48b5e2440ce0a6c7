/*
 * Base for SQLite repositories of T: keeps the shared connection and its lock object, and builds
 * column lists and table names from T's properties and Table attribute for composing SQL text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SQLite;
using System.Linq;

namespace Lanveria.Mobile.Mothership.Infrastructure.Database
{
    public class SqlRepositoryBase<T>
    {
        protected SQLiteConnection _connection;
        protected object _syncroot;

        public SqlRepositoryBase(IDatabaseConnection connection)
        {
            _syncroot = connection.SyncRoot;
            _connection = connection.Connection;
        }

        public List<string> ColumnNameList
        {
            get
            {
                // Every property T has at runtime, inherited or non-public, becomes a column name.
                return typeof(T).GetRuntimeProperties().Select(n => n.Name).ToList();
            }
        }

        public string ColumnNameString
        {
            get
            {
                return String.Join(",", ColumnNameList);
            }
        }

        public string FullyQualifiedColumnNameString
        {
            get
            {
                // Prefixes each name with T's table, e.g. table Item gives Item.Id,Item.Name.
                return String.Join(",", ColumnNameList.Select(n => TableName<T>() + "." + n));
            }
        }

        public string TableName<Y>()
        {
            // With no TableAttribute on Y, the as-cast yields null and reading Name throws
            // NullReferenceException.
            return (typeof(Y).GetTypeInfo().GetCustomAttribute(typeof(TableAttribute)) as TableAttribute).Name;
        }
    }
}
