/*
 * Returns the fixed text "dummy android data" on any device.
 */
using Lanveria.Forms.Services;

namespace Lanveria.Forms.Droid.Services
{
    public class OSInfoService : IOSInfoService
    {
        public string GetTestInfo()
        {
            return "dummy android data";
        }
    }
}
