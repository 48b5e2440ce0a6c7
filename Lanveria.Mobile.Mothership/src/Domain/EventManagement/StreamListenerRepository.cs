/*
 * Declares storage of an int cursor position per named listener, with async save or update and
 * both sync and async reads.
 */
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.EventManagement
{
    public interface StreamListenerRepository
    {
        Task SaveOrUpdateAsync(string listener, int cursorPosition);
        Task<EventStreamListenerRecord> GetAsync(string listener);
        EventStreamListenerRecord Get(string listener);
    }
}
