/*
 * Declares registration form fields as independent settable strings; nothing here keeps
 * MobileNumber consistent with the dialing code and phone number parts.
 */
namespace Lanveria.Mobile.Mothership.Domain.Registration
{
    public interface RegistrationModel
    {
        string RegistrationEmail { get; set; }
        string Title { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string MobileNumberDialingCode { get; set; }
        string MobileNumberPhoneNumber { get; set; }
        string MobileNumber { get; set; }
        string JobTitle { get; set; }
        string Speciality { get; set; }
    }
}
