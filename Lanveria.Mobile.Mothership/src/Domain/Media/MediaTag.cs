/*
 * Tag with a numeric id and a title. It can be built from a title alone (id stays 0), from both
 * values, or by copying a MediaTagRecord.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class MediaTag
    {
        public MediaTag(string title)
        {
            Title = title;
        }

        public MediaTag(int id, string title)
        {
            Id = id;
            Title = title;
        }

        public MediaTag(MediaTagRecord record)
        {
            Id = record.Id;
            Title = record.Title;
        }

        public int Id { get; set; }
        public string Title { get; set; }
    }
}
