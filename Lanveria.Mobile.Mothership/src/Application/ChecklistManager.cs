/*
 * Lists checklists and issues or opens them for one network channel over HTTP, using a checklist
 * token it fetches and caches. Init keeps the last network id, server channel id and token in
 * fields. It requests a new token when the pair changes or the cached token has expired, and every
 * other request calls Init first and then sends the cached token. The token request itself is sent
 * with the security context's ApiToken. Failures from a non-success status, an unsuccessful
 * response or an exception are logged and returned as null or (false, null) rather than thrown.
 * The cached state is shared by all calls on one instance.
 */
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Checklists;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.JWT;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Application
{
    public class ChecklistManager
    {
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly SecurityContext _securityContext;
        private readonly ApiClient _apiClient;
        /// <summary>
        /// These three fields describe the pair the cached token belongs to. Init sets all of them
        /// to empty when a token request fails, so the next call for any pair requests a token
        /// again.
        /// </summary>
        private string _networkId;
        private string _serverChannelId;
        private string _JWTToken;



        private object syncRoot = new Object();
        public ChecklistManager(EventBus eventBus, AppConfigRepository appConfigRepository, ApiClient apiClient, SecurityContext securityContext)
        {
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
            _securityContext = securityContext;
            _apiClient = apiClient;
        }

        /// <summary>
        /// An exception from ExpiredToken is logged and the result stays false, so a token that
        /// cannot be read counts as not expired and is sent as it is.
        /// </summary>
        private bool HasExpiredJwt(string token)
        {
            var result = false;
            try
            {
                result = JsonWebToken.ExpiredToken(token);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            return result;
        }

        /// <summary>
        /// Example: a first call with ("n1","c1") differs from the null fields, so a token is
        /// requested and then checked for expiry, and if it is already expired a second request is
        /// made. A repeat call with the same pair and a live token makes no request at all, while a
        /// switch to "n2" requests again. The pair fields are written only after both steps
        /// succeed.
        /// </summary>
        public async Task<bool> Init(string networkId, string serverChannelId)
        {
            if ((_networkId != networkId) || (_serverChannelId != serverChannelId))
            {
                var result = await RequestChecklistJWT(networkId, serverChannelId);
                if (!result.Item1)
                {
                    _networkId = string.Empty;
                    _serverChannelId = string.Empty;
                    _JWTToken = string.Empty;
                    return false;
                }
                // Item2 is not null here because RequestChecklistJWT returns the decoded message
                // whenever Item1 is true.
                _JWTToken = result.Item2.Content.JWTToken;
            }
            if (HasExpiredJwt(_JWTToken))
            {
                var result = await RequestChecklistJWT(networkId, serverChannelId);
                if (!result.Item1)
                {
                    _networkId = string.Empty;
                    _serverChannelId = string.Empty;
                    _JWTToken = string.Empty;
                    return false;
                }
                _JWTToken = result.Item2.Content.JWTToken;
            }
            _networkId = networkId;
            _serverChannelId = serverChannelId;
            return true;
        }

        /// <summary>
        /// Success needs both an HTTP success status and ResponseSuccess. The decoded message is
        /// returned even when ResponseSuccess is false, while a failed status or an exception gives
        /// (false, null).
        /// </summary>
        public async Task<(bool,ChecklistRequestJWTResponseMessage)> RequestChecklistJWT(string networkId, string serverChannelId)
        {
            try
            {
                var requestMessage = new ChecklistRequestJWTRequestMessage
                {
                    NetworkId = networkId,
                    ServerChannelId = serverChannelId
                }.EncodeMessage();
                var result = await _apiClient.PostAsyncWithRetry(new Uri("https://api.checklists.example/v1/checklist/legacy/checklist.grant_token"), requestMessage, 3, 1000, true, _securityContext.ApiToken);
                if (result.IsSuccessStatusCode)
                {
                    var replayMessage = result.Response.DecodeMessage<ChecklistRequestJWTResponseMessage>();
                    return (replayMessage.ResponseSuccess, replayMessage);
                }
                return (false, null);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return (false, null);
            }
        }

        /// <summary>
        /// Returns the checklists that can be issued for the network. A failed Init, a failed
        /// status, an unsuccessful response or an exception all give null, and the caller cannot
        /// tell them apart. The request body carries only NetworkId; serverChannelId is used only
        /// to pick the token.
        /// </summary>
        public async Task<List<ChecklistDataItem>> RetriveNewList(string networkId, string serverChannelId)
        {
            try
            {
                var valid =  await Init(networkId, serverChannelId);
                if (!valid)
                    return null;

                var requestMessage = new ChecklistListRequestMessage { NetworkId = networkId }.EncodeMessage();
                // Sent with the same retry arguments as the other checklist calls, but authorised
                // with the cached checklist token rather than the ApiToken.
                var result = await _apiClient.PostAsyncWithRetry(new Uri("https://api.checklists.example/v1/checklist/legacy/checklist.list"), requestMessage, 3, 1000, true, _JWTToken);
                if (result.IsSuccessStatusCode)
                {
                    var replayMessage = result.Response.DecodeMessage<ChecklistListResponseMessage>();
                    if (replayMessage.ResponseSuccess)
                    {
                        // Each server checklist is wrapped in a ChecklistDataItem, in the order
                        // the server sent them.
                        return replayMessage.Content.Checklists.ConvertAll(x => new ChecklistDataItem(x)).ToList();
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
        /// <summary>
        /// Returns the checklists already issued for this channel, under the same null rules as
        /// RetriveNewList.
        /// </summary>
        public async Task<List<ChecklistDataItem>> RetriveIssuedList(string networkId, string serverChannelId)
        {
            try
            {
                var valid = await Init(networkId, serverChannelId);
                if (!valid)
                    return null;
                var requestMessage = new ChecklistListIssuedRequestMessage { NetworkId = networkId, ServerChannelId = serverChannelId }.EncodeMessage();
                var result = await _apiClient.PostAsyncWithRetry(new Uri("https://api.checklists.example/v1/checklist/legacy/checklist.list_issued_checklists"), requestMessage, 3, 1000, true, _JWTToken);
                if (result.IsSuccessStatusCode)
                {
                    var replayMessage = result.Response.DecodeMessage<ChecklistListIssuedResponseMessage>();
                    if (replayMessage.ResponseSuccess)
                    {
                        return replayMessage.Content.IssuedChecklists.ConvertAll(x => new ChecklistDataItem(x)).ToList();
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
        /// <summary>
        /// The response message is returned even when ResponseSuccess is false, so the caller can
        /// inspect it; it is null only when the status failed, Init failed or an exception was
        /// thrown.
        /// </summary>
        public async Task<(bool,ChecklistIssueResponseMessage)> RequestChecklist(string networkId, string serverChannelId, long checklistId)
        {
            try
            {
                var valid = await Init(networkId, serverChannelId);
                if (!valid)
                    return (false, null);
                var requestMessage = new ChecklistIssueRequestMessage { NetworkId = networkId, ChecklistId = checklistId, ServerChannelId = serverChannelId }.EncodeMessage();
                var result = await _apiClient.PostAsyncWithRetry(new Uri("https://api.checklists.example/v1/checklist/legacy/checklist.issue_checklist"), requestMessage, 3, 1000, true, _JWTToken);
                if (result.IsSuccessStatusCode)
                {
                    var replayMessage = result.Response.DecodeMessage<ChecklistIssueResponseMessage>();
                    return (replayMessage.ResponseSuccess,replayMessage);
                }
                return (false, null);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return (false, null);
            }
            
        }
        /// <summary>
        /// Opens an issued checklist by its issued id and follows the same return rules as
        /// RequestChecklist.
        /// </summary>
        public async Task<(bool,ChecklistOpenIssuedChecklistResponseMessage)> OpenIssuedChecklist(string networkId, string serverChannelId, string issuedChecklistId)
        {
            try
            {
                var valid = await Init(networkId, serverChannelId);
                if (!valid)
                    return (false, null);
                var requestMessage = new ChecklistOpenIssuedChecklistRequestMessage { NetworkId = networkId, IssuedChecklistId = issuedChecklistId, ServerChannelId = serverChannelId }.EncodeMessage();
                var result = await _apiClient.PostAsyncWithRetry(new Uri("https://api.checklists.example/v1/checklist/legacy/checklist.open_issued_checklist"), requestMessage, 3, 1000, true, _JWTToken);
                if (result.IsSuccessStatusCode)
                {
                    var replayMessage = result.Response.DecodeMessage<ChecklistOpenIssuedChecklistResponseMessage>();
                    return (replayMessage.ResponseSuccess, replayMessage);
                }
                return (false, null);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return (false, null);
            }
        }

        /// <summary>
        /// The issued list is requested only after the new list succeeds, so a failed new list
        /// gives (null, null). The issued list can still be null while the new list is not. Both
        /// calls run Init, and the second normally reuses the token fetched by the first.
        /// </summary>
        public async Task<(List<ChecklistDataItem>,List<ChecklistDataItem>)> GetChecklistList(string networkId, string serverChannelId)
        {
            var newresult = await RetriveNewList(networkId, serverChannelId);
            if (newresult == null)
               return (null,null);
            var issuedresult = await RetriveIssuedList(networkId, serverChannelId);
            return (newresult,issuedresult);
        }
        /// <summary>
        /// The debug line is written after the request whatever its result.
        /// </summary>
        public async Task<(bool,ChecklistIssueResponseMessage)> IssueChecklist(string networkId, string serverChannelId, ChecklistDataItem  requestchecklist)
        {
            var result = await RequestChecklist(networkId, serverChannelId, requestchecklist.ChecklistId);
            LogManager.Debug($"Requested Checklist {requestchecklist.ChecklistId} {requestchecklist.Name} for {serverChannelId}");
            return result;
        }
        /// <summary>
        /// Calls the string overload with the item's IssuedChecklistId; the log line shows
        /// ChecklistId and Name.
        /// </summary>
        public async Task<(bool,ChecklistOpenIssuedChecklistResponseMessage)> OpenIssuedChecklist(string networkId, string serverChannelId, ChecklistDataItem requestchecklist)
        {
            var result = await OpenIssuedChecklist(networkId, serverChannelId, requestchecklist.IssuedChecklistId);
            LogManager.Debug($"Open Issued Checklist {requestchecklist.ChecklistId} {requestchecklist.Name} for {serverChannelId}");
            return result;
        }

    }
}
