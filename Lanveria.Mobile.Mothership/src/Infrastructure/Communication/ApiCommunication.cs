/*
 * Maps the server's JSON reply, an "ok" flag plus an optional error object with "id" and
 * "message", onto typed objects through Newtonsoft.Json property names.
 */
using Newtonsoft.Json;
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Communication
{
    public class ApiServerResponseMessage
    {
        [JsonProperty("ok")]
        public bool ResponseSuccess { get; set; }

        [JsonProperty("error")]
        public ApiServerResponseMessageError Error { get; set; }

        /// <summary>
        /// Only the presence of an error object counts, so a reply with "ok" false but no error
        /// object reports no errors.
        /// </summary>
        public bool HasErrors()
        {
            try
            {
                if (Error != null)
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class ApiServerResponseMessageError
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
