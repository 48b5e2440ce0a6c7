/*
 * SQLite row for the AppConfig table: one Value string per unique Key.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Config
{
    [Table("AppConfig")]
    public class AppConfigRecord
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
