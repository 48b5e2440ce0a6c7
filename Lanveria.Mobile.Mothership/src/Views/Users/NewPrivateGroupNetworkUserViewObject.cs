/*
 * Carries a user's ID, first name and last name for display.
 */
namespace Lanveria.Mobile.Mothership.Views.Users
{
    public class NewPrivateGroupNetworkUserViewObject
    {
        public string UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
