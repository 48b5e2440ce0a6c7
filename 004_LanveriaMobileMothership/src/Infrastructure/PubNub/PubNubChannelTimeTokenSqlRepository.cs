namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public class PubNubChannelTimeTokenSqlRepository
    {
    }
}
