/*
 * Tells whether a string looks like an email address.
 */
using System.Text.RegularExpressions;

namespace Lanveria.Mobile.ViewModels
{
    public class RegexValidationUtilities
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        public bool IsValidEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && EmailPattern.IsMatch(email.Trim());
        }
    }
}
