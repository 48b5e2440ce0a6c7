using System.IO;
using System.Threading.Tasks;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;

namespace Lanveria.Forms.Droid.Services
{
    /// <summary>
    /// Removes the user's profile from the phone: stops the services, forgets the stored credentials
    /// and current user, and deletes both databases. The app starts afresh when it is next opened.
    /// </summary>
    public class ClearDataService : IClearDataService
    {
        public Task Execute()
        {
            return Task.Run(() =>
            {
                OSAppSetup.Stop();
                Ioc.Get<UserTokenStore>().DeleteCredentials();
                Ioc.Get<UserTokenStore>().DeleteEntry("CurrentUserInfo");
                File.Delete(OSAppSetup.GetDbPath());
                File.Delete(OSAppSetup.GetDbMessageRecipientPath());
            });
        }
    }
}
