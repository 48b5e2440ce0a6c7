/*
 * Request with no fields, used to ask for a log upload URL.
 */
namespace Lanveria.Mobile.Mothership.Domain.Logging
{
    public class GenerateLogUrlRequest
    {
        public GenerateLogUrlRequest()
        {
        }
    }
}
