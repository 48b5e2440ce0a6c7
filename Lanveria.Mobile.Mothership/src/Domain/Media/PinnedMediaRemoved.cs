/*
 * Message carrying the Id of a removed pinned media entry.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class PinnedMediaRemoved
    {
        public PinnedMediaRemoved(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
