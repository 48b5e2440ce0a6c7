/*
 * Keeps a local store of network members in step with membership events and with a remote sync
 * service. Start subscribes four event handlers and launches a background pass that fetches stored
 * members lacking a handle or identity; Stop unsubscribes them. Event handlers create or update
 * NetworkUser records under a shared lock, while lookup methods read the repository first and go
 * to the server only when the stored data is incomplete. Bulk retrieval lists a network's user ids
 * from the server, fetches them in batches of ten, and falls back to per-user requests if any
 * batch fails, summarising the outcome in RetrieveUsersOnNetworkResult.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    using Domain;
    using Infrastructure.WebServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Domain.Security;
    using Infrastructure.Protocol;
    using Domain.Users;
    using EventManagement;
    using Domain.Config;
    using Infrastructure.Communication;
    using Domain.Networks;
    using Infrastructure.Events;
    using Infrastructure.Logging;
    using Domain.System;


    /// <summary>
    /// Registers with the base listener under the name "NetworkUserManager" and exposes Start and
    /// Stop as a system service.
    /// </summary>
    public class NetworkUserManager : EventStreamListener, SystemService
    {
        private readonly NetworkUserRepository _networkUserRepository;
        private readonly ApiClient _apiClient;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly SecurityContext _securityContext;
        private readonly NetworkRepository _networkRepository;
        /// <summary>
        /// Guards Start against subscribing twice; Stop clears it so a later Start subscribes
        /// again.
        /// </summary>
        private bool Started;
        private EventBus _eventBus;
        /// <summary>
        /// Serialises the read, modify and save sequences in IdentifyOnNetwork and
        /// JoinUserToNetwork. Only those two methods take it; saves made after server lookups do
        /// not.
        /// </summary>
        private Object _userCreationLock = new object();

        public NetworkUserManager(
            EventBus systemEventBus, 
            StreamListenerSqlRepository streamListenerSqlRepository,
            NetworkUserRepository networkUserRepository, 
            ApiClient apiClient, 
            AppConfigRepository appConfigRepository, 
            SecurityContext securityContext,
            NetworkRepository networkRepository) : base("NetworkUserManager", streamListenerSqlRepository, systemEventBus)
        {
            // The same bus goes to the base listener and is kept here for publishing
            // UserProfileUpdated and TerminateNetwork.
            _eventBus = systemEventBus;
            _networkUserRepository = networkUserRepository;
            _apiClient = apiClient;
            _appConfigRepository = appConfigRepository;
            _securityContext = securityContext;
            _networkRepository = networkRepository;
        }

        public void Start()
        {
            try
            {
                if (Started)
                    return;

                // The base listener's Startup runs before any handler is subscribed.
                Startup();

                Subscribe<UserJoinedNetwork>(JoinUserToNetwork, true);
                Subscribe<UserIdentifiedOnNetwork>(IdentifyOnNetwork, true);
                Subscribe<UserLeftNetwork>(RemoveUserFromNetwork, true);
                Subscribe<RetrieveUsersOnNetworkCommand>(RetrieveUsersOnNetworkCommandHandler, true);

                // Returns at once; the scan runs in the background, so Started becomes true while
                // it may still be in progress.
                CheckForIncompleteUsers();

                // Reached only when every step above succeeded; after an exception Started stays
                // false and the next Start repeats the sequence.
                Started = true;
            }
            catch (Exception x)
            {
                LogManager.Error(x.Message, x);
            }
        }

        

        private void CheckForIncompleteUsers()
        {
            // The task is neither awaited nor stored, so its errors surface only through the catch
            // block below. Networks and their members are processed one at a time.
            Task.Run(async () =>
            {
                try
                {
                    foreach(var network in _securityContext.Networks)
                    {
                        var incompleteMembers = _networkUserRepository.GetAnyWithMissingHandleOrIdentity(network.NetworkId);
                        foreach(var member in incompleteMembers)
                        {
                            LogManager.Debug($"Found incomplete user {member.UserId} on network {member.NetworkId}, attempting to retrieve");
                            // The outcome is ignored; a failed member is logged inside the call
                            // and the loop moves on.
                            await AddNetworkUserIfNotExisting(member.NetworkId, member.UserId);
                        }
                    }
                }
                catch (Exception x)
                {
                    LogManager.Error(x.Message, x);
                }
            });
        }

        public void Stop()
        {
            try
            {
                Unsubscribe<UserJoinedNetwork>(JoinUserToNetwork);
                Unsubscribe<UserIdentifiedOnNetwork>(IdentifyOnNetwork);
                Unsubscribe<UserLeftNetwork>(RemoveUserFromNetwork);
                Unsubscribe<RetrieveUsersOnNetworkCommand>(RetrieveUsersOnNetworkCommandHandler);
                Started = false;
            }
            catch (Exception x)
            {
                LogManager.Error(x.Message, x);
            }
        }

        private void RetrieveUsersOnNetworkCommandHandler(RetrieveUsersOnNetworkCommand e)
        {
            // A command for a network with no local record is dropped without any message.
            var network = _networkRepository.Get(e.NetworkId);
            if(network != null)
            {
                // Not awaited: the handler returns immediately, the retrieval carries on in the
                // background and its result is discarded. The null callback means no progress
                // messages.
                RetrieveUsersOnNetwork(network, null);
            }
        }
        

        public async Task<string> GetUserHandleWithServerLookup(string networkId, string userId)
        {
            var handle = _networkUserRepository.GetUserHandle(networkId, userId);
            if(string.IsNullOrWhiteSpace(handle))
            {
                // The server is called only when the stored handle is blank; if that call fails
                // the second read can still return a blank handle.
                await AddNetworkUserIfNotExisting(networkId, userId);
                handle = _networkUserRepository.GetUserHandle(networkId, userId);
            }
            return handle;
        }

        public string GetUserHandleByUserId(string userId)
        {
            var result = _networkUserRepository.GetUserHandleByUserId(userId);
            if (string.IsNullOrWhiteSpace(result))
             result = "Unknown User";
            return result;
        }

        public string GetUserHandle(string networkId, string userId)
        {
            var result = _networkUserRepository.GetUserHandle(networkId, userId);
            if(string.IsNullOrWhiteSpace(result))
            {
                // Not awaited, so the caller gets the blank handle now and the fetched one arrives
                // later in a UserProfileUpdated event.
                UpdateUserFromServerAsync(networkId, userId);
            }
            return result;
        }

        /// <summary>
        /// Returns no task, so callers cannot await it; its only visible effect is the published
        /// event.
        /// </summary>
        private async void UpdateUserFromServerAsync(string networkId, string userId)
        {
            var msg = await GetUserWithServerLookup(networkId, userId);
            // GetUserWithServerLookup returns any stored record even if the server call failed, so
            // the event is published whenever a record exists, complete or not.
            if(msg != null)
            {
                var e = new UserProfileUpdated(msg.NetworkId, msg.UserId, msg.FirstName, msg.LastName, msg.Title, msg.JobTitle, msg.Speciality, msg.PublicKey, msg.PublicKeyVersion, msg.Handle);
                _eventBus.Publish(e);
            }
        }

        public async Task<NetworkUser> GetUserWithServerLookup(string networkId, string userId)
        {
            var user = _networkUserRepository.Get(networkId, userId);
            // Uses the same completeness test as AddNetworkUserIfNotExisting, so that call always
            // goes to the server here.
            if(user == null || !user.HasHandle() || !user.HasIdentity())
            {
                await AddNetworkUserIfNotExisting(networkId, userId);
                user = _networkUserRepository.Get(networkId, userId);
            }
            return user;
        }

        public NetworkUser GetUser(string networkId, string userId)
        {
            return _networkUserRepository.Get(networkId, userId);
        }

        public void IdentifyOnNetwork(UserIdentifiedOnNetwork e)
        {
            try
            {
                //The creation process is fairly complex and multiple methods are run async
                //This lock will prevent a race condition where one thread is still populating the data, and another thread before the millisecond when the 
                //app profile is finished retrieves inconsistent data
                lock (_userCreationLock)
                {
                    var user = _networkUserRepository.Get(e.NetworkId, e.UserId);
                    if (user == null)
                    {
                        user = new NetworkUser();
                    }
                    // A new record is filled entirely from the event; an existing one is updated
                    // in place before saving.
                    user.HandleUserIdentifiedOnNetwork(e);
                    _networkUserRepository.Save(user);
                }
            }
            catch (Exception x)
            {
                LogManager.Error(x.Message, x);
            }
        }

        public void JoinUserToNetwork(UserJoinedNetwork e)
        {
            try
            {
                //The creation process is fairly complex and multiple methods are run async
                //This lock will prevent a race condition where one thread is still populating the data, and another thread before the millisecond when the 
                //app profile is finished retrieves inconsistent data
                lock (_userCreationLock)
                {
                    var user = _networkUserRepository.Get(e.NetworkId, e.UserId);

                    bool newUser = false;
                    if (user == null)
                    {
                        newUser = true;
                        user = new NetworkUser();
                    }
                    user.HandleUserJoinedNetwork(e);
                    _networkUserRepository.Save(user);

                    if(newUser)
                    {
                        //If it's a new user, the earlier UserJoinedNetwork event processing will have bypassed the event stream (i.e. "subscribers won't have received it")
                        var refreshedUser = GetUser(e.NetworkId, e.UserId);
                        _eventBus.Publish(new UserProfileUpdated(refreshedUser));
                    }
                }
            }
            catch (Exception x)
            {
                LogManager.Error(x.Message, x);
            }
        }

        private void RemoveUserFromNetwork(UserLeftNetwork e)
        {
            var networkUser = _networkUserRepository.Get(e.NetworkId, e.UserId);
            // When the leaving member is the current user, the network is terminated and the local
            // record is left unchanged.
            if(networkUser?.UserId == _securityContext.UserId)
            {
                //If we've been removed from a network, we need to leave
                _eventBus.Publish(new TerminateNetwork(e.NetworkId));
                return;
            }
            if (networkUser != null)
            {
                // The record is flagged rather than deleted, so handle lookups for past messages
                // still succeed.
                networkUser.RemovedFromNetwork = true;
                _networkUserRepository.Save(networkUser);
            }
        }

        public async Task<RetrieveUsersOnNetworkResult> RetrieveUsersOnNetwork(Network network, Action<string> statusUpdate)
        {
            // Emits the same message that RetrieveUsersOnAllNetworks emits per network, then
            // shares its handler.
            statusUpdate?.Invoke("Getting list of users for " + network.NetworkName);

            return await RetrieveUsersOnNetworkHandler(network, statusUpdate);
        }

        public async Task<List<RetrieveUsersOnNetworkResult>> RetrieveUsersOnAllNetworks(Action<string> statusUpdate)
        {
            // Uses the repository's networks, whereas CheckForIncompleteUsers walks the security
            // context's networks.
            var networks = _networkRepository.GetAll();
            var results = new List<RetrieveUsersOnNetworkResult>();

            foreach (var network in networks)
            {
                statusUpdate?.Invoke("Getting list of users for " + network.NetworkName);

                // Networks are handled one after another; the handler catches its own errors, so a
                // failed network adds a Success false entry and the loop continues.
                var result = await RetrieveUsersOnNetworkHandler(network, statusUpdate);
                results.Add(result);
            }

            return results;
        }

        private async Task<RetrieveUsersOnNetworkResult> RetrieveUsersOnNetworkHandler(Network network, Action<string> statusUpdate)
        {
            try
            {
                var request = new ListNetworkUsersRequest { NetworkId = network.NetworkId };
                var httpContent = request.EncodeMessage();

                // Authorised with the API token from the security context.
                var result = await _apiClient.PostAsyncWithRetry(new Uri("https://api.syncservice.example/api/sync/network_users"), httpContent, 3, 1000, true, _securityContext.ApiToken);

                if (result.IsSuccessStatusCode)
                {
                    var networkList = result.Response.DecodeMessage<ListNetworkUsersResponse>();

                    //first try a faster bulk address retrieve (look up 10 at a time)
                    var batchRetrievalResults = await RetrieveMembersInBatches(network, networkList, statusUpdate);
                    // Comparing with true also covers a null result.
                    if (batchRetrievalResults?.Success == true)
                        return batchRetrievalResults;

                    // The whole id list is retried one user at a time after any batch failure.
                    return await RetrieveMembersIndividually(network, networkList, statusUpdate);
                }
                else
                {
                    // A non-success status gives a failed result with all counts at zero.
                    return new RetrieveUsersOnNetworkResult(network.NetworkName, false);
                }
            }
            catch(Exception x)
            {
                LogManager.Error(x.Message, x);
                return new RetrieveUsersOnNetworkResult(network.NetworkName, false);
            }
        }

        private async Task<RetrieveUsersOnNetworkResult> RetrieveMembersInBatches(Network network, ListNetworkUsersResponse networkList, Action<string> statusUpdate)
        {
            // The name-only constructor leaves Success false and every count at zero until the
            // loop completes.
            var globalResult = new RetrieveUsersOnNetworkResult(network?.NetworkName);
            const int batchSize = 10;
            try
            {
                var userIds = networkList.Content.UserIds.ToList();
                while(userIds.Count > 0)
                {
                    // With 23 ids this reports 23, then 13, then 3 remaining, for batches of 10,
                    // 10 and 3.
                    statusUpdate?.Invoke($"Fetching members of {network.NetworkName}. {Environment.NewLine}{userIds.Count} remaining.");
                    
                    var subList = userIds.Take(Math.Min(batchSize, userIds.Count)).ToList();
                    // Removing the same count from the front that Take copied keeps the ids in
                    // server order with none skipped or repeated.
                    userIds.RemoveRange(0, Math.Min(batchSize, userIds.Count));
                    
                    var result = await AddNetworkUsersIfNotExisting(network.NetworkId, subList);
                    if (!result.Success)
                        return new RetrieveUsersOnNetworkResult(network?.NetworkName, false);

                    globalResult.NumberOfUsersAlreadyExisting += result.NumberOfUsersAlreadyExisting;
                    globalResult.NumberOfUsersFound += result.NumberOfUsersFound;
                    globalResult.NumberOfUsersRetrieved += result.NumberOfUsersRetrieved;
                }

                globalResult.Success = true;
                return globalResult;
            }
            catch (Exception x)
            {
                LogManager.Error(x.Message, x);
                globalResult.Success = false;
                return globalResult;
            }
        }

        private async Task<RetrieveUsersOnNetworkResult> RetrieveMembersIndividually(Network network, ListNetworkUsersResponse networkList, Action<string> statusUpdate)
        {
            var existsCount = 0;
            var successCount = 0;
            var addedSuccessfully = true;
            int currentPosition = 0;
            foreach (var userId in networkList.Content.UserIds)
            {
                // The pre-increment gives 1-based positions, for example "Fetching user 1/5".
                statusUpdate?.Invoke($"Fetching user {++currentPosition}/{networkList.Content.UserIds.Length} on {network.NetworkName}");
                var added = await AddNetworkUserIfNotExisting(networkList.Content.NetworkId, userId);
                // A single failure makes the overall result unsuccessful, but the remaining users
                // are still fetched and counted.
                if (added == UserRetrievedResult.Failed)
                    addedSuccessfully = false;
                if (UserRetrievedResult.AlreadyExists == added)
                    existsCount++;
                if (added == UserRetrievedResult.Updated)
                    successCount++;
            }
            // Found is the full id count, retrieved is the Updated count and existing is the
            // AlreadyExists count; failures are counted in none of them.
            return new RetrieveUsersOnNetworkResult(network.NetworkName, addedSuccessfully, networkList.Content.UserIds.Length, successCount, existsCount);
        }
        

        private async Task<UserRetrievedResult> AddNetworkUserIfNotExisting(string networkId, string userId)
        {
            try { 
                //this speeds things up a little from checking, since this gets called quite often
                var networkUser = _networkUserRepository.Get(networkId, userId);
                // A record counts as complete only with both a handle and an identity; a partial
                // record is fetched again and updated in place.
                if (networkUser != null && networkUser.HasHandle() && networkUser.HasIdentity())
                {
                    return UserRetrievedResult.AlreadyExists;
                }

                var request = new NetworkUserInfoRequest { NetworkId = networkId, UserId = userId };
                var httpContent = request.EncodeMessage();

                var result = await _apiClient.PostAsyncWithRetry(new Uri("https://api.syncservice.example/api/sync/network_user"), httpContent, 3, 1000, true, _securityContext.ApiToken);

                if (result.IsSuccessStatusCode)
                {
                    var networkUserInfo = result.Response.DecodeMessage<NetworkUserInfoResponse>();

                    if (networkUserInfo.ResponseSuccess)
                    {
                        // An existing partial record is reused rather than replaced.
                        networkUser = networkUser ?? new NetworkUser();
                        networkUser.HandleNetworkUserInfo(networkUserInfo.Content);
                        _networkUserRepository.Save(networkUser);
                        return UserRetrievedResult.Updated;
                    }
                    else
                    {
                        // Only the first error's code is inspected; any other error, or none,
                        // makes the lookup a failure.
                        if(networkUserInfo.Errors?.FirstOrDefault()?.Code == "unknown_network_member")
                        {
                            //if it's an unknown network member, it's technically not an error
                            return UserRetrievedResult.Updated;
                        }
                        return UserRetrievedResult.Failed;
                    }
                }
            }
            catch (Exception x)
            {
                LogManager.Error(x.Message, x);
                return UserRetrievedResult.Failed;
            }
            // Reached when the HTTP status is not a success code.
            return UserRetrievedResult.Failed;
        }

        private async Task<RetrieveUsersOnNetworkResult> AddNetworkUsersIfNotExisting(string networkId, List<string> userIds)
        {
            // Found is the full batch size, including users already stored.
            var result = new RetrieveUsersOnNetworkResult(null) { NumberOfUsersFound = userIds.Count };

            try
            {
                var missingUserIds = new List<string>();
                foreach (var userId in userIds)
                {
                    //this speeds things up a little from checking, since this gets called quite often
                    var networkUser = _networkUserRepository.Get(networkId, userId);
                    // Completeness here depends only on a stored public key, unlike the handle and
                    // identity test used for single users.
                    if (networkUser == null || networkUser.PublicKey == null)
                    {
                        missingUserIds.Add(userId);
                    }
                    else
                    {
                        result.NumberOfUsersAlreadyExisting++;
                    }
                }

                //select a smaller number of users
                var request = new NetworkUsersInfoRequest { NetworkId = networkId, UserIds = missingUserIds.ToArray() };
                var httpContent = request.EncodeMessage();

                var httpResult = await _apiClient.PostAsyncWithRetry(new Uri("https://api.syncservice.example/api/sync/network_multi_user"), httpContent, 3, 1000, true, _securityContext.ApiToken);

                if (httpResult.IsSuccessStatusCode)
                {
                    var networkUserInfos = httpResult.Response.DecodeArrayOfMessages<NetworkUsersInfoResponse>();
                    foreach(var networkUserInfo in networkUserInfos)
                    {
                        // Each response builds a new NetworkUser from the server content alone,
                        // even when a partial record already exists.
                        var networkUser = new NetworkUser();
                        networkUser.HandleNetworkUserInfo(networkUserInfo.Content);
                        _networkUserRepository.Save(networkUser);

                        result.NumberOfUsersRetrieved++;
                    }
                    // Success depends on the HTTP status, so fewer users returned than requested
                    // still counts as success.
                    result.Success = true;
                    return result;
                }
                else
                {
                    result.Success = false;
                    return result;
                }
            }
            catch (Exception x)
            {
                LogManager.Error(x.Message, x);
                result.Success = false;
                return result;
            }
        }

        /// <summary>
        /// Summary of one network's retrieval. Batch retrieval adds per-batch results into one
        /// instance; the per-user path builds it in one call.
        /// </summary>
        public class RetrieveUsersOnNetworkResult
        {
            /// <summary>
            /// The counts default to zero for failure results that carry only a name and a flag.
            /// </summary>
            public RetrieveUsersOnNetworkResult(string networkName, bool success, int numberOfUsersFound = 0, int numberOfUsersRetrieved = 0, int numberOfUsersAlreadyExisting = 0)
            {
                NetworkName = networkName;
                Success = success;
                NumberOfUsersFound = numberOfUsersFound;
                NumberOfUsersRetrieved = numberOfUsersRetrieved;
                NumberOfUsersAlreadyExisting = numberOfUsersAlreadyExisting;
            }
            public RetrieveUsersOnNetworkResult(string networkName)
            {
                NetworkName = networkName;
            }

            public string NetworkName { get; set; }
            public bool Success { get; set; }
            public int NumberOfUsersFound { get; set; }
            public int NumberOfUsersRetrieved { get; set; }
            public int NumberOfUsersAlreadyExisting { get; set; }
        }
    }
}
