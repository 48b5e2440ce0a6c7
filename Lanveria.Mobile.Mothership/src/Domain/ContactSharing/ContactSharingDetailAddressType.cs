namespace Lanveria.Mobile.Mothership.Domain.ContactSharing
{
    public enum ContactSharingDetailAddressType
    {
        //
        // Summary:
        //     A domestic address.
        Domestic = 0,
        //
        // Summary:
        //     An international address.
        International = 1,
        //
        // Summary:
        //     A postal address.
        Postal = 2,
        //
        // Summary:
        //     A parcel address.
        Parcel = 3,
        //
        // Summary:
        //     A home address.
        Home = 4,
        //
        // Summary:
        //     A work (business) address.
        Work = 5,
    }
}
