/*
 * Loads message history from the chat backend for active channels and hands it to
 * ChannelMessageReceiver. Each public method builds a ChannelHistoryRequest of server channel ids
 * and time tokens and sends it through the private Fetch. That Fetch posts the request with
 * retries and parses the JSON reply into ChannelHistoryResponse objects. Each channel's messages
 * then go to ReceiveHistory as PubNubMessage objects. Fetch() covers all active channels in two
 * rounds, message channels first and then the rest; Fetch(channels) covers only the message
 * channels in the given list; Reload asks for one channel with time token zero and flags its
 * result as a reload. Failures are logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.History.V1;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
namespace Lanveria.Mobile.Mothership.Infrastructure.Communication.V1
{public class PubnubChannelHistoryService:ChannelHistoryService   {
        #region Fields

        /// <summary>
        /// Posts history requests; each call passes _securityContext.ApiToken along.
        /// </summary>
        private readonly ApiClient _apiClient;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly SecurityContext _securityContext;
        /// <summary>
        /// Source of the channels whose history Fetch() requests; it must report IsInitialized
        /// before any request is made.
        /// </summary>
        private readonly ActiveChannels _activeChannels;
        /// <summary>
        /// Receives the parsed messages. The last argument of ReceiveHistory is false for normal
        /// fetches and true for Reload.
        /// </summary>
        private readonly ChannelMessageReceiver _channelMessageReceiver;
        #endregion
        #region Constructors
        public  PubnubChannelHistoryService(ApiClient apiClient, AppConfigRepository appConfigRepository, SecurityContext securityContext, ActiveChannels activeChannels, ChannelMessageReceiver channelMessageReceiver){
            _apiClient = apiClient;
            _appConfigRepository = appConfigRepository;
            _securityContext = securityContext;
            _activeChannels = activeChannels;
            _channelMessageReceiver = channelMessageReceiver;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Returns false without contacting the server until the active channel set is initialized.
        /// Otherwise it sends two requests in sequence, one for Message channels and one for every
        /// other channel type, and returns true only if both succeed.
        /// </summary>
        public async Task<bool> Fetch() {
            try {
                LogManager.Debug("PubnubChannelHistoryService fetching all history from server");
                
                if (!_activeChannels.IsInitialized) {
                    return false;
                }
                
                // The recording spans both rounds and is stopped just before the method returns
                // true.
                var metrics = Metrics.StartLocalRecording("Requesting history from server");

                // Each active channel contributes its server id and its own TimeToken. For
                // example, two Message channels and one other channel give a first request with
                // two entries and a second request with one.
                var request = new ChannelHistoryRequest {
                    ChannelIds = _activeChannels
                        .Where(n =>
                            n.ChannelType == ActiveCommunicationChannel.ChannelTypes.Message)
                        .Select(n => new
                            ChannelHistoryRequest.Channel {
                                ServerChannelId = n.ServerChannelId, TimeToken = n.TimeToken
                            })
                        .ToList()
                };

                var result = await Fetch(request);

                // A failed first round ends the method before the second round, so non-message
                // channels get no history in that call.
                if (!result.Success) {
                    return false;
                }

                // Each channel's messages keep their order and time tokens and are delivered with
                // the reload flag false.
                result.Response.ForEach(channelHistory => {
                    _channelMessageReceiver.ReceiveHistory(
                        channelHistory.ServerChannelId,
                        channelHistory
                            .Messages
                            .Select(msg =>
                                new PubNubMessage(
                                    channelHistory.ServerChannelId,
                                    msg.Message,
                                    msg.TimeToken))
                            .ToList(), false);
                });
                LogManager.Debug("PubnubChannelHistoryService fetching all history from server");
                
                // Selects exactly the channels the first request left out, so together the two
                // rounds cover every active channel once.
                var request2 = new ChannelHistoryRequest {
                    ChannelIds = _activeChannels
                        .Where(n =>
                            n.ChannelType != ActiveCommunicationChannel.ChannelTypes.Message)
                        .Select(n => new
                            ChannelHistoryRequest.Channel {
                                ServerChannelId = n.ServerChannelId, TimeToken = n.TimeToken
                            })
                        .ToList()
                };

                var result2 = await Fetch(request2);

                // By this point the first round's messages have already been delivered to the
                // receiver and are not undone, yet the method still returns false.
                if (!result2.Success)
                {
                    return false;
                }

                result2.Response.ForEach(channelHistory => {
                    _channelMessageReceiver.ReceiveHistory(
                        channelHistory.ServerChannelId,
                        channelHistory
                            .Messages
                            .Select(msg =>
                                new PubNubMessage(
                                    channelHistory.ServerChannelId,
                                    msg.Message,
                                    msg.TimeToken))
                            .ToList(), false);
                });

                metrics.Stop(null);
                
                LogManager.Debug("PubnubChannelHistoryService fetched all history from server");
                return true;
            }
            catch(Exception ex) {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// Requests history only for the Message-type channels in the given list; other types are
        /// dropped by the filter. A list with no Message channels still sends a request, with no
        /// channel entries.
        /// </summary>
        public async Task<bool> Fetch(List<ActiveCommunicationChannel> channels, Action<int> streamCallbackComplete = null) {
            try {
                LogManager.Debug("PubnubChannelHistoryService fetching history for specified channels");
                
                var request = new ChannelHistoryRequest {
                    ChannelIds = channels
                        .Where(n =>
                            n.ChannelType == ActiveCommunicationChannel.ChannelTypes.Message)
                        .Select(n => new
                            ChannelHistoryRequest.Channel {
                                ServerChannelId = n.ServerChannelId, TimeToken = n.TimeToken
                            })
                        .ToList()
                };

                var result = await Fetch(request);

                if (!result.Success) {
                    return false;
                }

                result.Response.ForEach(channelHistory => {
                    _channelMessageReceiver.ReceiveHistory(
                        channelHistory.ServerChannelId,
                        channelHistory
                            .Messages
                            .Select(msg =>
                                new PubNubMessage(
                                    channelHistory.ServerChannelId,
                                    msg.Message,
                                    msg.TimeToken))
                            .ToList(), false);
                });
                return true;
            }
            catch(Exception ex) {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }
        
        /// <summary>
        /// Requests one channel's history with time token 0 in place of a stored one and delivers
        /// it with the reload flag true; this is what separates it from the other fetches.
        /// </summary>
        public async Task<bool> Reload(string serverChannelId, Action<int> streamCallbackComplete = null) {
            try {
                LogManager.Debug("PubnubChannelHistoryService fetching history for specified channels");
                
                var request = new ChannelHistoryRequest {
                    ChannelIds = new List<ChannelHistoryRequest.Channel>
                    {
                        new ChannelHistoryRequest.Channel()
                        {
                            ServerChannelId = serverChannelId,
                            TimeToken = 0
                        }
                    }
                };

                var result = await Fetch(request);

                if (!result.Success) {
                    return false;
                }

                result.Response.ForEach(channelHistory => {
                    _channelMessageReceiver.ReceiveHistory(
                        channelHistory.ServerChannelId,
                        channelHistory
                            .Messages
                            .Select(msg =>
                                new PubNubMessage(
                                    channelHistory.ServerChannelId,
                                    msg.Message,
                                    msg.TimeToken))
                            .ToList(),true);
                });
                return true;
            }
            catch(Exception ex) {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// Encodes the request, posts it with retries and the API token, and parses the reply. The
        /// reply is a JSON array whose elements each carry channel_id and a messages array of
        /// objects with time_token and message. A non-success status or any exception yields a
        /// failed result with no list, so a partial list is never returned. Such exceptions include
        /// a missing field, whose null token throws on ToString or in the foreach, and a time_token
        /// that long.Parse rejects.
        /// </summary>
        private async Task<FetchHistoryResult> Fetch(ChannelHistoryRequest historyRequest) {
            try {
                var requestStr = historyRequest.EncodeMessage();
                
                // Five timeouts growing from 10 to 90 seconds are passed along with the other
                // retry settings.
                var response = await _apiClient.PostAsyncWithRetry(
                    new Uri("https://api.chat-backend.example/api/channels.history"),
                    requestStr, 5, 2000,
                    true,_securityContext.ApiToken,
                    TimeSpan.FromSeconds(10),
                    TimeSpan.FromSeconds(20), 
                    TimeSpan.FromSeconds(40), 
                    TimeSpan.FromSeconds(60), 
                    TimeSpan.FromSeconds(90)
                    );
                    
                if (!response.IsSuccessStatusCode) {
                    return new FetchHistoryResult(false);
                }
                
                var list = new List<ChannelHistoryResponse>();

                // Parse throws if the body is not a JSON array, and the catch below turns that
                // into a failed result.
                var json = JArray.Parse(response.Response);

                foreach (var token in json.Children()) {
                    var chnlHist = new ChannelHistoryResponse() {
                        Messages = new List<ChannelHistoryResponse.ChannelHistoryResponseMessage>()
                    };
                    chnlHist.ServerChannelId = token.SelectToken("channel_id").ToString();
                    var msgs = token.SelectToken("messages");
                    // The message is taken through ToString, so a string value arrives as its
                    // plain text and an object arrives as JSON text. time_token is read as text
                    // and parsed to a long.
                    foreach (var tkn in msgs) {
                        chnlHist.Messages.Add(
                            new ChannelHistoryResponse.ChannelHistoryResponseMessage() {
                                TimeToken = long.Parse(tkn.SelectToken("time_token").ToString()),
                                Message = tkn.SelectToken("message").ToString()
                            });
                    }
                    list.Add(chnlHist);
                }
                return new FetchHistoryResult(true, list);
            }
            catch (Exception e) {
                LogManager.Error(e.Message, e);
                return new FetchHistoryResult(false);
            }
        }
        #endregion
        /// <summary>
        /// Pairs the success flag with the parsed histories. Response is null whenever Success is
        /// false, so callers check Success before touching Response.
        /// </summary>
        private class FetchHistoryResult {
            #region Constructors
            public FetchHistoryResult(bool success, List<ChannelHistoryResponse> response = null) {
                Success = success;
                Response = response;
            }
            #endregion
            public bool Success { get; }
            public List<ChannelHistoryResponse> Response { get; }
        }
        
        
    }
    
}
