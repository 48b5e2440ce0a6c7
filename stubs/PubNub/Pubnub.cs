// Stand-in for PubNub's C# SDK (PubNubMessaging.Core): publishes to the server that LANVERIA_SERVER names.
namespace PubNubMessaging.Core
{
    public class Pubnub
    {
    }

    public class PubnubClientError
    {
    }
}
