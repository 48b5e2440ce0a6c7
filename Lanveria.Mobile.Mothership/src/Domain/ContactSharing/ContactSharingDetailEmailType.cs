namespace Lanveria.Mobile.Mothership.Domain.ContactSharing
{
    // Summary:
    //     An email address type.
    public enum ContactSharingDetailEmailType
    {
        //
        // Summary:
        //     A home email address.
        Home = 1,
        //
        // Summary:
        //     A work email address.
        Work = 2,
        //
        // Summary:
        //     Email address for another purpose.
        Other = 3,
        //
        // Summary:
        //     Email address for mobile device.
        Mobile = 4
    }
}
