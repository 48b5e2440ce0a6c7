/*
 * Holds a contact's name, image, email addresses and phone numbers, with read-only shortcuts that
 * give the first email or phone number, or null when that array is null or empty.
 */
namespace Lanveria.Forms.Models
{
    public class ContactModel
    {
        public string Name { get; set; }
        public string Image { get; set; }
        public string[] Emails { get; set; }

        public string FirstEmail
        {
            get { return Emails != null && Emails.Length > 0 ? Emails[0] : null; }
        }

        public string[] PhoneNumbers { get; set; }

        public string FirstPhoneNumber
        {
            get { return PhoneNumbers != null && PhoneNumbers.Length > 0 ? PhoneNumbers[0] : null; }
        }
    }
}
