namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    /// <summary>
    /// Server is telling the user to force re-login
    /// </summary>
    public class LoginChangeDetected
    {
        public LoginChangeDetected()
        {
        }
    }
}
