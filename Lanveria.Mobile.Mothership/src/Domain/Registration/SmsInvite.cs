/*
 * Sends an SMS invitation: a network id, a name and a mobile number are trimmed and serialized
 * into network_id, referral and referral_mobile fields. The request is posted with an API token
 * through the client's retry call. The decoded generic response becomes a SubmitResult. It
 * succeeds only on a success status with a successful, error-free body. An existing_network_member
 * code is turned into a phone-number-specific message, and all other outcomes, including logged
 * exceptions, give "Failed to send".
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Registration
{
    public class SmsInvite
    {
        public SmsInvite(String networkId, String name, String mobileNumber)
        {
            // Inputs are trimmed once here; null stays null and later property assignments are
            // stored as given.
            NetworkId = networkId?.Trim();
            Name = name?.Trim();
            MobileNumber = mobileNumber?.Trim();
        }

        public String NetworkId { get; set; }
        public String Name { get; set; }
        public String MobileNumber { get; set; }

        public async Task<SubmitResult> Submit(ApiClient client, String endpoint, String apiToken)
        {
            try
            {
                var message = new SmsInviteRequestMessage { NetworkId = NetworkId, MobileNumber = MobileNumber, Name = Name }.EncodeMessage();
                var result = await client.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, apiToken);
                // The body is decoded before the status is checked, so error codes in a failed
                // reply can still be examined.
                var response = result.Response.DecodeMessage<ResponseMessageBase>();
                if (result.IsSuccessStatusCode && response.ResponseSuccess && !response.HasErrors())
                    return new SubmitResult(true);
                // Only this one error code is mapped to its own text; any other error code gives
                // the generic failure below.
                if (response != null && response.HasErrors() && response.Errors.Any(n => n.Code == "existing_network_member"))
                    return new SubmitResult(false, "Someone has already registered using this phone number");
                return new SubmitResult(false, "Failed to send");
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return new SubmitResult(false, "Failed to send");
            }
        }

        /// <summary>
        /// A separate type from EmailInvite.SubmitResult with the same shape; Message is null when
        /// the send succeeds.
        /// </summary>
        public class SubmitResult
        {
            public SubmitResult(Boolean success, String message = null)
            {
                Success = success;
                Message = message;
            }

            public Boolean Success { get; }
            public String Message { get; }
        }
    }

    public class SmsInviteRequestMessage
    {
        [JsonProperty("network_id")]
        public String NetworkId { get; set; }
        /// <summary>
        /// The name travels in the referral field, as it does in the email invite message.
        /// </summary>
        [JsonProperty("referral")]
        public String Name { get; set; }
        [JsonProperty("referral_mobile")]
        public String MobileNumber { get; set; }
    }
}
