/*
 * Plain data holder for a chosen contact's details: all settable string properties, no validation.
 */
using Lanveria.Forms.Models;

namespace Lanveria.Forms.Services
{
    public class ContactSelectorResult
    {
        public string ContactId { get; set; }
        public string Name { get; set; }
        public string ID { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
    }
}
