using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanveria.Mobile.Mothership.Infrastructure.Validation
{
    /// <summary>
    /// Mobile numbers as "+" dialing code and national number (E.164: at most 15 digits).
    /// Dialing codes are digits without the "+"; national numbers are written without their leading 0.
    /// </summary>
    public static class MobileNumberValidation
    {
        private const int MaximumDigits = 15;
        private const int MinimumNationalDigits = 4;

        public static List<CountryDialingCode> DialingCodes { get; } = CountryDialingCode.GetAll();

        public static ValidationResult Validate(string dialingCode, string number)
        {
            var nationalNumber = NationalNumber(number);
            var valid = DialingCodes.Any(n => n.DialingCode == dialingCode)
                        && IsNumber(number)
                        && nationalNumber.Length >= MinimumNationalDigits
                        && dialingCode.Length + nationalNumber.Length <= MaximumDigits;

            return new ValidationResult(valid ? ValidationResult.Results.Success : ValidationResult.Results.Invalid);
        }

        public static string FormatMobile(string dialingCode, string number)
        {
            return "+" + Digits(dialingCode) + NationalNumber(number);
        }

        /// <summary>
        /// The dialing code of a number written with a leading "+", or null.
        /// </summary>
        public static CountryDialingCode ExtractDialingCode(string fullNumber)
        {
            if (string.IsNullOrEmpty(fullNumber) || !fullNumber.Trim().StartsWith("+"))
            {
                return null;
            }

            var digits = Digits(fullNumber);
            return DialingCodes
                .Where(n => digits.StartsWith(n.DialingCode))
                .OrderByDescending(n => n.DialingCode.Length)
                .FirstOrDefault();
        }

        /// <summary>
        /// The national number: after the dialing code when the number starts with "+", else the number
        /// itself without its leading 0; null when there is none.
        /// </summary>
        public static string ExtractMobileNumber(string fullNumber)
        {
            if (string.IsNullOrEmpty(fullNumber))
            {
                return null;
            }

            var nationalNumber = NationalNumber(fullNumber);
            if (fullNumber.Trim().StartsWith("+"))
            {
                var dialingCode = ExtractDialingCode(fullNumber);
                if (dialingCode == null)
                {
                    return null;
                }

                nationalNumber = NationalNumber(Digits(fullNumber).Substring(dialingCode.DialingCode.Length));
            }

            return nationalNumber.Length > 0 ? nationalNumber : null;
        }

        private static bool IsNumber(string number)
        {
            return !string.IsNullOrEmpty(number) && Regex.IsMatch(number, @"^[0-9 ()\-.]+$");
        }

        private static string Digits(string number)
        {
            return Regex.Replace(number ?? "", "[^0-9]", "");
        }

        private static string NationalNumber(string number)
        {
            var digits = Digits(number);
            return digits.StartsWith("0") ? digits.Substring(1) : digits;
        }
    }
}
