/*
 * Pulls channel message history from the app server's history stream endpoint and hands each
 * channel's messages to the ChannelMessageReceiver. Each public entry point turns a set of
 * channels into a ChannelHistoryRequest through GenerateHistoryRequest and posts its encoded form.
 * Each streamed response item is parsed by ProcessHistoryResponse into a channel id plus
 * time-tokened messages. FetchStreamed delivers each item as it arrives on a background task,
 * while the private Fetch collects all items first and then delivers them together. Errors are
 * logged and reported as false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.Mothership.Domain.History.V2;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Domain.Security;

namespace Lanveria.Mobile.Mothership.Infrastructure.Communication.V2
{
    public class PubnubChannelHistoryService : ChannelHistoryService
    {
        private const string _lanveriaBaseUrl = "https://api.appserver.example";
        private const string _lanveriaHistoryPath = "/api/channels.history_stream";

        private readonly ApiClient _apiClient;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly SecurityContext _securityContext;
        private readonly ActiveChannels _activeChannels;
        private readonly ChannelMessageReceiver _channelMessageReceiver;

        public PubnubChannelHistoryService(ApiClient apiClient, AppConfigRepository appConfigRepository, SecurityContext securityContext, ActiveChannels activeChannels, ChannelMessageReceiver channelMessageReceiver)
        {
            _apiClient = apiClient;
            _appConfigRepository = appConfigRepository;
            _securityContext = securityContext;
            _activeChannels = activeChannels;
            _channelMessageReceiver = channelMessageReceiver;
        }

        /// <summary>
        /// Requests history for the active channel set in two passes: first content only, with
        /// acknowledgement and broadcast slots blanked, then everything. Only the first pass
        /// decides the returned value; the second pass is awaited but its outcome is not checked.
        /// </summary>
        public async Task<bool> Fetch()
        {
            try
            {
                LogManager.Debug("PubnubChannelHistoryService fetching all history from server");

                // Gives false without sending any request while the channel set is not
                // initialized, the same value a failed fetch gives.
                if (!_activeChannels.IsInitialized)
                    return false;

                // Timing covers request building and the streamed post, but not the per-item
                // processing tasks that FetchStreamed starts and does not wait for.
                var metrics = Metrics.StartLocalRecording("Requesting history from server just content");
                var contentRequest = GenerateHistoryRequest(_activeChannels, true, false, false);
                var contentResult = await FetchStreamed(contentRequest);
                metrics.Stop();
                
                var metricsAll = Metrics.StartLocalRecording("Requesting history from server all");
                var allRequest = GenerateHistoryRequest(_activeChannels, true, true, true);
                await FetchStreamed(allRequest);
                metricsAll.Stop();

                if (contentResult)
                {
                    LogManager.Debug("PubnubChannelHistoryService fetched all history from server");
                }
                else
                {
                    LogManager.Debug("PubnubChannelHistoryService failed to fetch history from server");
                }

                return contentResult;
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                return false;
            }
        }

        /// <summary>
        /// Builds one entry per message or server channel: the id suffix, then time tokens for the
        /// channel itself, its acknowledgement sibling and its broadcast sibling, each replaced by
        /// an empty string when its flag is off. Example: grp.42 at token 100 with grp_ack.42 at
        /// token 90 and no grp_brd.42, content only, gives ["42", "100", ""]; the broadcast slot is
        /// absent rather than empty because that sibling is not in the list.
        /// </summary>
        private ChannelHistoryRequest GenerateHistoryRequest(List<ActiveCommunicationChannel> activeChannels,
            bool includeContent, bool includeAcknowledgements, bool includeBroadcast)
        {
            var request = new ChannelHistoryRequest();
            // Ack and broadcast channels are not iterated themselves; they are only looked up
            // below as siblings, by exact id within this same list.
            foreach (var channel in activeChannels.Where(n => n.ChannelType == ActiveCommunicationChannel.ChannelTypes.Message || n.ChannelType == ActiveCommunicationChannel.ChannelTypes.Server))
            {
                // Ids are read as prefix.suffix. An id without a dot throws
                // IndexOutOfRangeException, which every caller catches and reports as false, and
                // anything after a second dot is dropped.
                var prefix = channel.ServerChannelId.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0];
                var suffix = channel.ServerChannelId.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[1];

                var ackChan = activeChannels.FirstOrDefault(n => n.ServerChannelId == prefix + "_ack." + suffix);
                var brodChan = activeChannels.FirstOrDefault(n => n.ServerChannelId == prefix + "_brd." + suffix);

                var model = new List<string>
                {
                    suffix,
                    includeContent ? channel.TimeToken.ToString() : string.Empty
                };
                // The ack slot is added before the broadcast slot, so when only the broadcast
                // sibling exists its token lands in the third position.
                if (ackChan != null)
                    model.Add(includeAcknowledgements ? ackChan.TimeToken.ToString() : string.Empty);
                if (brodChan != null)
                    model.Add(includeBroadcast ? brodChan.TimeToken.ToString() : string.Empty);

                // A prefix not listed here still builds its entry but leaves it out of the
                // request.
                switch (prefix)
                {
                    case "brd":
                        request.ChannelIds.PublicGroups.Add(model);
                        break;
                    case "p2p":
                        request.ChannelIds.PrivateMessages.Add(model);
                        break;
                    case "grp":
                        request.ChannelIds.PrivateGroups.Add(model);
                        break;
                    case "patient":
                        request.ChannelIds.PatientGroups.Add(model);
                        break;
                    case "usr":
                        request.ChannelIds.UserChannels.Add(model);
                        break;
                    case "srv":
                        request.ChannelIds.ServerChannels.Add(model);
                        break;
                }
            }
            return request;
        }

        /// <summary>
        /// Fetches full history for the given channels and delivers it only after the whole
        /// response has been collected and parsed, passing true to ReceiveHistory where the
        /// streamed path passes false.
        /// </summary>
        public async Task<bool> Fetch(List<ActiveCommunicationChannel> channels,
            Action<int> streamCallbackComplete = null)
        {
            try
            {
                var request = GenerateHistoryRequest(channels, true, true, true);

                var fetch = await Fetch(request);
                // Any failed post or unparseable item ends here before delivery, so no channel
                // gets partial history from this path.
                if (!fetch.Success)
                {
                    return false;
                }

                // a channel just established here has none of its messages stored, the user's own included (a reopened case's earlier ones)
                fetch.Response.ForEach(channelHistory => 
                    _channelMessageReceiver.ReceiveHistory(channelHistory.ServerChannelId, channelHistory.Messages
                        .Select(msg => new PubNubMessage(channelHistory.ServerChannelId, msg.Message,
                    msg.TimeToken)).ToList(), true));

                return true;
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                return false;
            }
        }

        /// <summary>
        /// Reloads content-only history for one channel id from freshly built channel objects
        /// instead of the active set, with acknowledgement and broadcast slots sent blank.
        /// </summary>
        public async Task<bool> Reload(string serverChannelId, Action<int> streamCallbackComplete = null)
        {
            try
            {
                var activeChannels = new List<ActiveCommunicationChannel>();
                var timeTokenRepository = Ioc.Get<PubNubChannelTimeTokenRepository>();
                LogManager.Debug("PubnubChannelHistoryService fetching history for specified channels");

                var prefix = serverChannelId.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0];
                var suffix = serverChannelId.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[1];

                // Only the patient prefix builds channels. Every other prefix leaves the list
                // empty, so Reload returns false without contacting the server. Example: patient.7
                // yields patient.7, patient_ack.7 and patient_brd.7, and the request holds ["7",
                // content token, "", ""] in PatientGroups.
                switch (prefix)
                {
                    case "brd":
                        break;
                    case "p2p":
                        break;
                    case "grp":
                        break;
                    case "patient":
                        var activeChannel = new ActiveCommunicationChannel(timeTokenRepository, serverChannelId, 0,
                            ActiveCommunicationChannel.ChannelTypes.Message);
                        var ackChannel = new ActiveCommunicationChannel(timeTokenRepository,
                            prefix + "_ack." + suffix,
                            0, ActiveCommunicationChannel.ChannelTypes.Ack);
                        var brdChannel = new ActiveCommunicationChannel(timeTokenRepository,
                            prefix + "_brd." + suffix,
                            0, ActiveCommunicationChannel.ChannelTypes.Broadcast);

                        activeChannels.Add(activeChannel);
                        activeChannels.Add(ackChannel);
                        activeChannels.Add(brdChannel);

                        break;
                    case "usr":
                        break;
                    case "srv":
                        break;
                }

                if (activeChannels.Count > 0)
                {
                    var request = GenerateHistoryRequest(activeChannels, true, false, false);
                    return await FetchStreamed(request, streamCallbackComplete);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                return false;
            }
        }

        /// <summary>
        /// Posts the request and waits for the complete set of response items, then parses them
        /// all. One unparseable item turns the whole result into a failure, since the exception is
        /// caught here.
        /// </summary>
        private async Task<FetchHistoryResult> Fetch(ChannelHistoryRequest historyRequest)
        {
            try
            {
                var jsonEncoded = historyRequest.EncodeMessage();

                var result = await 
                    _apiClient.PostAsyncStreamingWithRetry(
                        new Uri(_lanveriaBaseUrl + _lanveriaHistoryPath), jsonEncoded, 5, 2000,
                        true, _securityContext.ApiToken, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(20),
                            TimeSpan.FromSeconds(40), TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(90));
                // A non-success status returns no response list, so callers must check Success
                // before reading Response.
                if (!result.IsSuccessStatusCode)
                {
                    return new FetchHistoryResult(false);
                }
                else
                {
                    var channelHistories = new List<ChannelHistoryResponse>();
                    foreach (var responseItem in result.Responses)
                    {
                        var item = ProcessHistoryResponse(responseItem);
                        
                        channelHistories.Add(item);
                    }

                    return new FetchHistoryResult(true, channelHistories);
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                return new FetchHistoryResult(false);
            }
        }

        /// <summary>
        /// Hands each response item to a callback as it streams in. Each item is parsed and
        /// delivered on its own Task.Run task, which is not awaited. The method can therefore
        /// return true before delivery finishes, and items may be delivered in any order. Errors
        /// inside those tasks are only logged and do not change the result.
        /// </summary>
        private async Task<bool> FetchStreamed(ChannelHistoryRequest historyRequest,
            Action<int> streamCallbackComplete = null)
        {
            try
            {
                var jsonEncoded = historyRequest.EncodeMessage();

                var result = await _apiClient.PostAsyncStreamingWithRetry(new Uri(
                    _lanveriaBaseUrl + _lanveriaHistoryPath), jsonEncoded, 5, 2000, true, _securityContext.ApiToken,
                        response =>
                    {
                        Task.Run(() =>
                        {
                            try
                            {
                                var historyResult = ProcessHistoryResponse(response);

                                LogManager.Debug($"Task running to process {historyResult.Messages.Count} history messages for channel {historyResult.ServerChannelId}");

                                _channelMessageReceiver.ReceiveHistory(historyResult.ServerChannelId, 
                                    historyResult.Messages.Select(msg => 
                                        new PubNubMessage(historyResult.ServerChannelId,
                                        msg.Message, msg.TimeToken)).ToList(), false);

                                // Runs once per item, with that item's message count, only after
                                // its messages were parsed and handed over without error.
                                streamCallbackComplete?.Invoke(historyResult.Messages.Count);
                            }
                            catch (Exception exception)
                            {
                                LogManager.Error(exception.Message, exception);
                            }
                        });
                    }, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(20),
                        TimeSpan.FromSeconds(40), TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(90));

                if (!result.IsSuccessStatusCode)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                return false;
            }
        }

        /// <summary>
        /// Parses one item: a JSON object with channel_id and a messages array whose entries carry
        /// time_token and message. SelectToken returns null for a missing key, so a missing
        /// channel_id, messages or time_token throws, as does a non-integer time_token in
        /// long.Parse; callers catch these.
        /// </summary>
        private static ChannelHistoryResponse ProcessHistoryResponse(string responseItem)
        {
            var decoded = JToken.Parse(responseItem);

            var channelHistory = new ChannelHistoryResponse
            {
                Messages = new List<ChannelHistoryResponse.ChannelHistoryResponseMessage>
                ()
            };

            channelHistory.ServerChannelId = decoded.SelectToken("channel_id").ToString();

            foreach (var channelHistoryJson in decoded.SelectToken("messages"))
            {
                // JToken.ToString yields a JSON string's text as is, but writes an object or array
                // value back out as indented JSON.
                channelHistory.Messages.Add(new ChannelHistoryResponse.ChannelHistoryResponseMessage
                {
                    TimeToken = long.Parse(channelHistoryJson.SelectToken("time_token").ToString()),
                    Message = channelHistoryJson.SelectToken("message").ToString()
                });
            }

            return channelHistory;
        }

        /// <summary>
        /// Response stays null whenever Success is false.
        /// </summary>
        private class FetchHistoryResult
        {
            public FetchHistoryResult(bool success, List<ChannelHistoryResponse> response = null)
            {
                Success = success;
                Response = response;
            }

            public bool Success { get; }
            public List<ChannelHistoryResponse> Response { get; }
        }
    }
}
