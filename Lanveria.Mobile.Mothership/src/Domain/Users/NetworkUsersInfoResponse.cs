using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
    /// <summary>
    /// One element of the array returned for a <see cref="NetworkUsersInfoRequest"/>.
    /// </summary>
    public class NetworkUsersInfoResponse : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public NetworkUserInfoResponse.NetworkUserInfoResponseContent Content { get; set; }
    }
}
