/*
 * Carries one group member's user id, first name and last name as plain settable properties.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class GroupChannelMemberDataViewItem
    {
        public string UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
