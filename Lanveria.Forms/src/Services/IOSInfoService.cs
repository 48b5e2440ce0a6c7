/*
 * Exposes one method, GetTestInfo, which returns a string.
 */
namespace Lanveria.Forms.Services
{
    public interface IOSInfoService
    {
        string GetTestInfo();

    }
}
