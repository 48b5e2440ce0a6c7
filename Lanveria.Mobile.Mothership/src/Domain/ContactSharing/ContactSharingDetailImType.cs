namespace Lanveria.Mobile.Mothership.Domain.ContactSharing
{
    public enum ContactSharingDetailImType
    {
        //
        // Summary:
        //     A custom instant messaging address.
        CUSTOM = -1,
        //
        // Summary:
        //     An AOL instant messenger (IM) address.
        AIM = 0,
        //
        // Summary:
        //     An MSN instant messenger (IM) address.
        MSN = 1,
        //
        // Summary:
        //     A YAHOO instant messenger (IM) address.
        YAHOO = 2,
        //
        // Summary:
        //     A SKYPE instant messenger (IM) address.
        SKYPE = 3,
        //
        // Summary:
        //     A QQ instant messenger (IM) address.
        QQ = 4,
        //
        // Summary:
        //     A GOOGLE_TALK instant messenger (IM) address.
        GOOGLE_TALK = 5,
        //
        // Summary:
        //     A ICQ instant messenger (IM) address.
        ICQ = 6,
        //
        // Summary:
        //     A JABBER instant messenger (IM) address.
        JABBER = 7,
        //
        // Summary:
        //     A NETMEETING instant messenger (IM) address.
        NETMEETING = 8
    }
}
