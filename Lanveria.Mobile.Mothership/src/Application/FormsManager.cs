/*
 * Wraps the backend's form endpoints: RetrieveList fetches the form schemas for a network, and
 * RequestForm issues one form to a channel. Both encode a request message, send it through
 * ApiClient's retrying post with the security context's API token, and decode the reply. Failures
 * are logged and returned as null or (false, null) rather than thrown. RetrieveList also reports
 * decode failures to Sentry, together with the raw reply, before the outer handler logs them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Sentry;
using Sentry.Protocol;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Forms;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Mobile.Mothership.Application
{
    public class FormsManager
    {
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly ApiClient _apiClient;
        private readonly SecurityContext _securityContext;

        private object syncRoot = new object();

        public FormsManager(EventBus eventBus, AppConfigRepository appConfigRepository, ApiClient apiClient, SecurityContext securityContext)
        {
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
            _apiClient = apiClient;
            _securityContext = securityContext;
        }
        
        /// <summary>
        /// Returns an empty list when the HTTP status is unsuccessful, null when the server flags
        /// the reply as unsuccessful or anything throws, and otherwise the forms sorted by name.
        /// </summary>
        public async Task<List<FormsListing>> RetrieveList(string networkId, string serverChannelId)
        {
            var forms = new List<FormsListing>();
            int retries = 3;

            try
            {
                var request = new FormsListRequestMessage
                {
                    NetworkId = networkId
                    
                }.EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging-backend.example/v1/feedback/legacy/schema.list"),request,3, 1000,true,_securityContext.ApiToken);
                try
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var formListResults = response.Response.DecodeMessage<FormsListDataResponseMessage>();
                        // A reply whose ResponseSuccess flag is false yields null, which differs
                        // from the empty list returned for a failed HTTP status.
                        if (formListResults.ResponseSuccess == false)
                        {
                            return null;
                        }

                        // OrderBy uses the default string comparer on FormName, so the listings
                        // come back in alphabetical order.
                        forms = formListResults.data.forms.Select(n =>
                        {
                            return new FormsListing(n);
                        }).OrderBy(x => x.FormName).ToList();

                    }
                }
                catch(Exception e)
                {
                            
                    retries--;
                    // Logs the raw reply body so a malformed payload can be inspected, then sends
                    // the message to Sentry at error level. The rethrow lets the outer catch log
                    // again and return null.
                    LogManager.Debug("Exception on call to schema.list : " + e.Message + " return data : "+ response.Response );
                    SentrySdk.CaptureMessage("Exception on call to schema.list : " + e.Message , SentryLevel.Error);
                    throw;
                }

                return forms;


                

            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Issues the form to a single recipient, the channel, and returns the server's success
        /// flag with the decoded reply. A non-success HTTP status or any exception gives (false,
        /// null).
        /// </summary>
        public async Task<(bool Successful, RequestFormResponseMessage ResponseMessage)> RequestForm(string networkId, string channelId, string formId)
        {
            try
            {
                // Only the second dot-separated segment of the channel id is sent: "net.chan"
                // becomes "chan", and "a.b.c" becomes "b". An id without a dot is used as is, and
                // a null id throws, which yields (false, null).
                var splitted = channelId.Split('.');
                if (splitted.Count() > 1) channelId = splitted[1];
                
                
                    var request = new RequestFormRequestMessage
                {
                    NetworkId = networkId,
                    FormId = formId,
                    RecipientType = RecipientTypeEnum.InList,
                    Recipients = new List<RequestFormRecipient>
                    {
                        new RequestFormRecipient
                        {
                            RecipientId = channelId
                        }
                    }
                }.EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging-backend.example/v1/feedback/legacy/mobile.issue"),request,3, 1000,true,_securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    var formListResults = response.Response.DecodeMessage<RequestFormResponseMessage>();
                    return (formListResults.ResponseSuccess, formListResults);
                }

                return (false, null);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return (false, null);
            }
        }
    }
}
