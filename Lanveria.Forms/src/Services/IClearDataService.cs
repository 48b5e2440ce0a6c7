/*
 * Declares one asynchronous Execute operation for clearing data; callers await the returned Task.
 */
using System.Threading.Tasks;

namespace Lanveria.Forms.Services
{
    public interface IClearDataService
    {
        Task Execute();
    }
}
