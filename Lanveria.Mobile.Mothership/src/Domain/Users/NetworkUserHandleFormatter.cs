namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public static class NetworkUserHandleFormatter
    {
        /// <summary>
        /// The name shown for a user: first and last name separated by a space.
        /// </summary>
        public static string Format(string firstName, string lastName)
        {
            return ((firstName ?? string.Empty) + " " + (lastName ?? string.Empty)).Trim();
        }
    }
}
