/*
 * Navigation request carrying an email address, mobile number and confirmation code, with the same
 * shape as LoginNavigationRequest but a separate type.
 */
namespace Lanveria.Forms.ViewManagement
{
    public class RegisterNavigationRequest : NavigationRequest
    {
        /// <summary>
        /// No argument is validated; null values pass straight into the properties.
        /// </summary>
        public RegisterNavigationRequest(string emailAddress, string mobileNumber, string confirmationCode)
        {
            EmailAddress = emailAddress;
            MobileNumber = mobileNumber;
            ConfirmationCode = confirmationCode;
        }

        public string EmailAddress { get; }
        public string MobileNumber { get; }
        public string ConfirmationCode { get; }
    }
}
