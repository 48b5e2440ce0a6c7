using System;
using SQLite;

namespace Lanveria.Mobile.Mothership.Infrastructure.Database
{
    public interface IDatabaseConnection
    {
        SQLiteConnection Connection { get; }

        //Provided to aid with implementation of lock statements for synchronisation
        Object SyncRoot { get; }
    }
}
