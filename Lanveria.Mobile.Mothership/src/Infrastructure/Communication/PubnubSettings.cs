using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Infrastructure.Communication
{
    public static class PubnubSettings
    {
        /// <summary>
        /// Preferred host, which routes the user to the best PubNub origin location.
        /// Normal progression is pubsub.pubnub.com -> ps.pndsn.com -> source-location-origin.pubnub.com
        /// </summary>
        public static string Host => Environment.GetEnvironmentVariable("LANVERIA_SERVER") ?? "pubsub.pubnub.com";

        /// <summary>
        /// Fall back host, this host is used when pubsub.pubnub.com is not available.
        /// Normal progression is pubsub.pubnub.com -> ps.pndsn.com -> source-location-origin.pubnub.com
        /// </summary>
        public static string HostV2 => Environment.GetEnvironmentVariable("LANVERIA_SERVER") ?? "ps.pndsn.com";

        /// <summary>
        /// How often the Internet Connection Monitor will check to see if we can resolve a known site
        /// </summary>
        public static TimeSpan InternetConnectionCheckInterval = TimeSpan.FromSeconds(15.0);

        /// <summary>
        /// Set from the background, if no act detected within this timeframe, cancel the subscribe
        /// </summary>
        public static TimeSpan BackgroundSubscribeTimeout = TimeSpan.FromSeconds(30.0);

        /// <summary>
        /// Set from the foreground, if no act detected within this timeframe, cancel the subscribe
        /// </summary>
        public static TimeSpan ForegroundSubscribeTimeout = TimeSpan.FromSeconds(30.0);

        /// <summary>
        /// A subscriber will back off from this number of seconds per retry up to the max number of retries
        /// </summary>
        public static TimeSpan SubscriberInternetConnectionCheckInterval = TimeSpan.FromSeconds(10.0);

        /// <summary>
        /// The default interval at which the subscriber will back off on retries
        /// </summary>
        public static TimeSpan SubscribeRetryInterval = TimeSpan.FromSeconds(5.0);

        /// <summary>
        /// PubNub will try and connect this many times (with full backoff) before returning an error
        /// </summary>
        public static int MaxSubscribeRetries = 10;

        /// <summary>
        /// When sending a message in a private channel, we will backoff this many seconds per retry, up to the max number of retries before we error out
        /// </summary>
        public static int MessageSendRetryLimit = 10;

        /// <summary>
        /// The client will wait this set amount of time before timing out a publish attempt
        /// </summary>
        public static TimeSpan PublishTimeout = TimeSpan.FromSeconds(30);
    }

    public class ResponseMessageBase
    {
        [JsonProperty("m_type")]
        public string MessageType { get; set; }

        [JsonProperty("ok")]
        public bool ResponseSuccess { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("warning")]
        public string Warning { get; set; }

        [JsonProperty("code")]
        public string ErrorCode { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("errors")]
        public ResponseMessageError[] Errors { get; set; }

        [JsonProperty("ts")]
        public long TimeStamp { get; set; }

        [JsonProperty("payload_enc_key")]
        public string PayloadEncKey { get; set; }

        public bool HasErrors()
        {
            try
            {
                if (string.IsNullOrEmpty(Error) && (Errors == null || Errors.Length == 0))
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public class ResponseMessageError
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("error")]
            public string Error { get; set; }
        }

        public List<ResponseMessageError> GetAllErrors()
        {
            var errorList = new List<ResponseMessageError>();

            // Add the Errors first
            if (Errors != null)
            {
                errorList.AddRange(Errors);
            }

            // Add the Error
            if (!string.IsNullOrWhiteSpace(Error))
            {
                errorList.Add(new ResponseMessageError
                {
                    Code = string.IsNullOrEmpty(ErrorCode) ? Error : ErrorCode,
                    Error = Error
                }
                );
            }

            return errorList;
        }
    }
}
