/*
 * Supplies the current time token asynchronously as a long.
 */
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Initialization
{
    public interface TimeTokenProvider
    {
        Task<long> GetCurrentTimeToken();
    }
}
