namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PrivateUserChannelSqlRepository
    {
    }
}
