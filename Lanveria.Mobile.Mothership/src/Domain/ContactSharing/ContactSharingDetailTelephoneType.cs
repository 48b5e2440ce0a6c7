namespace Lanveria.Mobile.Mothership.Domain.ContactSharing
{
    public enum ContactSharingDetailTelephoneType
    {
        //
        // Summary:
        //     A preferred telephone number.
        Preferred = 0,
        //
        // Summary:
        //     A work telephone number.
        Work = 1,
        //
        // Summary:
        //     A home telephone number.
        Home = 2,
        //
        // Summary:
        //     A voice telephone number.
        Voice = 3,
        //
        // Summary:
        //     A fax telephone number.
        Fax = 4,
        //
        // Summary:
        //     A (voice) message telephone number.
        Message = 5,
        //
        // Summary:
        //     A cell (cellular/mobile) telephone number.
        Cell = 6,
        //
        // Summary:
        //     A pager telephone number.
        Pager = 7,
        //
        // Summary:
        //     A BBS telephone number.
        Bbs = 8,
        //
        // Summary:
        //     A modem telephone number.
        Modem = 9,
        //
        // Summary:
        //     A car-phone telephone number.
        Car = 10,
        //
        // Summary:
        //     A ISDN service telephone number.
        Isdn = 11,
        //
        // Summary:
        //     A video conferencing telephone number.
        Video = 12,
        //
        // Summary:
        //     A personal telephone number.
        Personal = 13,
        //
        // Summary:
        //     A other telephone number.
        Other = 14
    }
}
