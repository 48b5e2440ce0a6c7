/*
 * Status of an HTTP call whose body came as a list of separate response strings.
 */
using System.Collections.Generic;
using System.Net;

namespace Lanveria.Mobile.Mothership.Infrastructure.WebServices
{
    public class RestStreamedResponse
    {
        public bool IsSuccessStatusCode { get; set; }

        public HttpStatusCode StatusCode { get; set; }

        public List<string> Responses { get; set; }
    }
}
