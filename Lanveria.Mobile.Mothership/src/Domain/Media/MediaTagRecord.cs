/*
 * SQLite row for the MediaTag table. Id is the auto-incremented primary key, so a row inserted
 * with Id 0 gets its value from SQLite.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    [Table("MediaTag")]
    public class MediaTagRecord
    {
        public MediaTagRecord() { }
        public MediaTagRecord(int id, string title)
        {
            Id = id;
            Title = title;
        }

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
