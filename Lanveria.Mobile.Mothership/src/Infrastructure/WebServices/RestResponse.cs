/*
 * Holds the status and body text of an HTTP call and reads Lanveria API errors out of the body.
 * Both error methods treat a null or empty body as having no errors. Otherwise they decode the
 * body as a ResponseMessageBase and ask it for its errors.
 */
using System.Collections.Generic;
using System.Net;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Infrastructure.WebServices
{
    public class RestResponse
    {
        public bool IsSuccessStatusCode { get; set; }

        public HttpStatusCode StatusCode { get; set; }

        public string Response { get; set; }

        /// <summary>
        /// True when the response body is a Lanveria message that reports errors.
        /// </summary>
        public bool HasApiErrors()
        {
            if (string.IsNullOrEmpty(Response))
            {
                return false;
            }

            return Response.DecodeMessage<ResponseMessageBase>().HasErrors();
        }

        public List<ResponseMessageBase.ResponseMessageError> GetApiErrors()
        {
            if (string.IsNullOrEmpty(Response))
            {
                return new List<ResponseMessageBase.ResponseMessageError>();
            }

            return Response.DecodeMessage<ResponseMessageBase>().GetAllErrors();
        }
    }
}
