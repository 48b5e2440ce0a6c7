/*
 * Names PubNub status codes as consts, which compile into each caller, so changing one means
 * rebuilding the callers.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public static class PubNubErrorCodes
    {
        public const int CHECK_INTERNET_CONNECTION_TYPE1 = 106;
        public const int CHECK_INTERNET_CONNECTION_TYPE2 = 108;
        public const int NO_NETWORK_INTERNET_CONNECTION = 109;
        public const int NETWORK_INTERNET_CONNECTION_IS_BACK = 110;
        public const int NO_INTERNET_RETRYING = 122;
        public const int NO_NETWORK_INTERNET_MAX_RETRIES_ATTEMPTED_UNSUBSCRIBED = 123;
        /// <summary>
        /// Declared last, though its value falls between the others numerically.
        /// </summary>
        public const int DUPLICATE_CHANNEL_SUBSCRIPTION_NOT_ALLOWED = 112;
    }
}
