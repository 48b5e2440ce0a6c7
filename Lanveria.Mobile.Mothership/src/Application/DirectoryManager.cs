/*
 * Wraps the backend's directory and user-profile endpoints. Each public method encodes a request
 * message, sends it through ApiClient with the security context's API token, and decodes the reply
 * into a domain object. Any exception is logged and turned into a failure value (null, false or an
 * unsuccessful UpdateProfileResult) rather than thrown. UploadThumbnail chains three calls in a
 * fixed order inside itself. SetOnCallStatus also mirrors the server's on-call state into a
 * comma-separated list kept by AppConfigRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Directory;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Mobile.Mothership.Application
{
    public class DirectoryManager
    {
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly ApiClient _apiClient;
        private readonly SecurityContext _securityContext;

        private object syncRoot = new object();

        public DirectoryManager(EventBus eventBus, AppConfigRepository appConfigRepository, ApiClient apiClient, SecurityContext securityContext)
        {
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
            _apiClient = apiClient;
            _securityContext = securityContext;
        }
        
        /// <summary>
        /// Posts the network id and free-text query through the retrying post, decodes the reply as
        /// an array of search responses and wraps each one in a DirectorySearchListing in server
        /// order. Callers must treat null as a failure, which is different from an empty list
        /// meaning no matches.
        /// </summary>
        public async Task<List<DirectorySearchListing>> RetrieveList(string networkId, string query)
        {
            try
            {
                var request = new SearchDirectoryRequestMessage
                {
                    NetworkId = networkId,
                    Query = query
                }.EncodeMessage();

                return (await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging-backend.example/api/directory.search"),request,3, 1000,true,_securityContext.ApiToken))
                    .Response.DecodeArrayOfMessages<SearchDirectoryResponseMessage>()
                    .Select(n =>
                    {
                        return new DirectorySearchListing(n);
                    }).ToList();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public async Task<UserProfile> RetrieveProfileInfo(string userId, string networkId)
        {
            try
            {
                // When networkId is null, the first network in the security context is used. First
                // throws on an empty Networks collection, and the catch below turns that into a
                // null result.
                var request = new UserProfileRequestMessage
                {
                    UserId = userId,
                    NetworkId = networkId ?? _securityContext.Networks.First().NetworkId
                }.EncodeMessage();

                return new UserProfile((await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging-backend.example/api/user_profile.info"),request,3, 1000,true,_securityContext.ApiToken))
                    .Response.DecodeMessage<UserProfileResponseMessage>());
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Three steps in order: fetch a set of generated image URLs, PUT the thumbnail bytes to
        /// the one chosen below, then post an empty JSON body to the image-update endpoint. The
        /// result is true only if both the upload and the final post report success.
        /// </summary>
        public async Task<bool> UploadThumbnail(string userId, byte[] profileThumbnail)
        {
            try
            {
                var generateUploadPresignedUrlResponse = await _apiClient.GetAsync(
                    new Uri("https://api.messaging-backend.example/api/user_profile.generate_image_url"), true,_securityContext.ApiToken);

                var generateImageUrlsResponse =
                    generateUploadPresignedUrlResponse.Response.DecodeMessage<GenerateUserProfileImageUrlsResponse>();

                // Picks the first URL whose method is exactly "put" and whose address contains
                // "img-tn". If none matches, First throws and the catch returns false. The
                // comparison is case-sensitive, so "PUT" would not match.
                var presignedUrlToUpload = generateImageUrlsResponse.Content.ImageUrls.First(n =>
                    n.HttpMethod == "put" && n.Url.Contains("img-tn"));
                
                // The bytes go straight to the generated address, and no API token is passed on
                // this call.
                var response = await _apiClient.PutBytesAsync(new Uri(presignedUrlToUpload.Url), profileThumbnail, 45);

                // A failed upload returns false before the update call is ever made.
                if (!response.IsSuccessStatusCode)
                {
                    return false;
                }

                return (await _apiClient.PostAsyncWithRetry(
                        new Uri("https://api.messaging-backend.example/api/user_profile.update_image"),
                        "{}", 3, 1000, true,_securityContext.ApiToken))
                    .IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Builds a partial update: each Serialize flag is true only for a field whose edited value
        /// differs from the retrieved one, while the values are always copied from editedProfile.
        /// Example: if only FirstName changed, only SerializeFirstName is set. Both visibility
        /// flags are raised when either visibility setting changed, so both visibility values
        /// travel together.
        /// </summary>
        public async Task<UpdateProfileResult> UpdateProfile(UserProfile retrievedProfile, UserProfile editedProfile)
        {
            try
            {
                var request = new UpdateUserProfileRequestMessage
                {
                    SerializeSpeciality = retrievedProfile.Speciality != editedProfile.Speciality,
                    SerializeLastName = retrievedProfile.LastName != editedProfile.LastName,
                    SerializeTitle = retrievedProfile.Title != editedProfile.Title,
                    SerializeFirstName = retrievedProfile.FirstName != editedProfile.FirstName,
                    SerializeMobile = retrievedProfile.Mobile != editedProfile.Mobile,
                    SerializeEmail = retrievedProfile.Email != editedProfile.Email,
                    SerializeJobTitle = retrievedProfile.JobTitle != editedProfile.JobTitle,
                    SerializeEmailVisiblePublic = (retrievedProfile.EmailVisible != editedProfile.EmailVisible) || (retrievedProfile.MobileVisible != editedProfile.MobileVisible),
                    SerializeMobileVisiblePublic = (retrievedProfile.EmailVisible != editedProfile.EmailVisible) || (retrievedProfile.MobileVisible != editedProfile.MobileVisible),
                    Email = editedProfile.Email,
                    Mobile = editedProfile.Mobile,
                    LastName = editedProfile.LastName,
                    Title = editedProfile.Title,
                    JobTitle = editedProfile.JobTitle,
                    FirstName = editedProfile.FirstName,
                    Speciality = editedProfile.Speciality,
                    EmailVisiblePublic = editedProfile.EmailVisible,
                    MobileVisiblePublic = editedProfile.MobileVisible
                }.EncodeMessage();


                
                var response = (await _apiClient.PostAsyncWithRetry(
                        new Uri("https://api.messaging-backend.example/api/user_profile.update"),
                        request, 3, 1000, true,_securityContext.ApiToken))
                    .Response.DecodeMessage<ResponseMessageBase>();

                // Success means the decoded reply has no errors. Reason carries the text of the
                // first reported error, or null when the list of errors is empty.
                return new UpdateProfileResult(!response.HasErrors(),response.GetAllErrors().FirstOrDefault()?.Error);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Any exception, including a decode failure, reaches the caller as a failure with
                // a fixed connection message.
                return new UpdateProfileResult(false, "Could not connect");
            }
        }
        
        /// <summary>
        /// The local list is changed only after the server returns a success status, so a rejected
        /// request leaves it as it was.
        /// </summary>
        public async Task<bool> SetOnCallStatus(string networkId, bool onCall)
        {
            try
            {
                var requestMessage = new NetworkUserOnCallRequestMessage
                {
                    NetworkId = networkId,
                    OnCall = onCall
                }.EncodeMessage();
                
                var response = await _apiClient.PostAsyncWithRetry(
                     new Uri("https://api.messaging-backend.example/api/networkuser.on_call"),
                     requestMessage, 3, 1000, true,_securityContext.ApiToken);

                if (response.IsSuccessStatusCode)
                {
                    // The stored value is a comma-separated string of network ids. A null value
                    // starts an empty list, and RemoveEmptyEntries drops blanks, so "a,,b" becomes
                    // [a, b].
                    var list = _appConfigRepository.GetOnCallNetworkList()?.Split(new[]{','},StringSplitOptions.RemoveEmptyEntries).ToList() ?? new List<string>();

                    // The Contains checks keep each id at most once. Setting network "a" on call
                    // twice leaves one "a", and turning off a network that is absent changes
                    // nothing.
                    if(onCall && !list.Contains(networkId)) list.Add(networkId);
                    if(!onCall && list.Contains(networkId)) list.Remove(networkId);

                    var listString = string.Join(",", list);
                    _appConfigRepository.SetOnCallNetworkList(listString);
                }
                
                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }
    }

    /// <summary>
    /// Outcome of UpdateProfile: Reason holds the first server error text, or a fixed message when
    /// the call threw.
    /// </summary>
    public class UpdateProfileResult
    {
        public UpdateProfileResult(bool success, string reason)
        {
            Success = success;
            Reason = reason;
        }

        public bool Success { get; }
        public string Reason { get; }
    }
}
