/*
 * Gives data views shared access to a connection's SQLiteConnection and its lock object, and reads
 * the table name from a record type's TableAttribute.
 */
using System.Reflection;
using SQLite;

namespace Lanveria.Mobile.Mothership.Infrastructure.Database
{
	public class SqlDataViewBase
	{
		protected SQLiteConnection _connection;
		protected object _syncroot;

		public SqlDataViewBase(IDatabaseConnection connection)
		{
			_syncroot = connection.SyncRoot;
			_connection = connection.Connection;
		}

		public string TableName<Y>()
		{
			TableAttribute att = typeof(Y).GetTypeInfo().GetCustomAttribute<TableAttribute>();

			return att.Name;
		}
	}
}
