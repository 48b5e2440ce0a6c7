using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Lanveria.Forms.Helpers
{
    public static class DeviceInteractionHelper
    {
        /// <summary>
        /// Opens the system dialer. A null or blank number, a device without a dialer and any other
        /// failure are all swallowed, so the caller gets no signal that nothing opened.
        /// </summary>
        public static void PlacePhoneCall(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            catch (ArgumentNullException )
            {
                // Number was null or white space
            }
            catch (FeatureNotSupportedException )
            {
                // Phone dialer is not supported on this device
            }
            catch (Exception )
            {
                // Other error has occurred.
            }
        }

        /// <summary>
        /// Wraps the single address in a list and forwards to the list overload.
        /// </summary>
        public static async Task SendEmail(string subject, string body, string recipient)
        {
            var recipients = new List<string> {recipient};
            await SendEmail(subject, body, recipients);
        }

        /// <summary>
        /// Opens the platform mail composer with these fields filled in, and the user still decides
        /// whether to send. Any failure, including no mail support, is swallowed.
        /// </summary>
        public static async Task SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException )
            {
                // Email is not supported on this device
            }
            catch (Exception )
            {
                // Some other exception occurred
            }
        }
    }
}
