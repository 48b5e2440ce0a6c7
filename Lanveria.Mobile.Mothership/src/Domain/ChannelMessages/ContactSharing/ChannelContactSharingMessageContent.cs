namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing
{
    public enum ChannelContactSharingMessageContentContentEmailType
    {
        Home = 1,
        Work,
        Other,
        Mobile

    }

    public enum ChannelContactSharingMessageContentContentAddressType
    {
        Domestic,
        International,
        Postal,
        Parcel,
        Home,
        Work
    }

    public enum ChannelContactSharingMessageContentContentTelephoneType
    {
        Preferred, // primary preference
        Work,      // Private school, University, Workplace 
        Home,      // Private
        Voice,     // General
        Fax,       // Fax
        Message,   // Used to leave a message
        Cell,      // Mobile Phones
        Pager,     // Electronic Beeper
        Bbs,       // Bulletin System, modem
        Modem,     // Modem
        Car,       // Car Mobile Phones
        Isdn,      // Integrated Service Digital Network lines
        Video,     // Video conferencing
        Personal    // Also used to indicate personal cellular phone, vs. business or home
    }

    public enum ChannelContactSharingMessageContentContentImType
    {
        CUSTOM = -1,
        AIM,    // AOL Instant Messenger
        MSN,    // Microsoft Network Instant Messenger
        YAHOO,  // Yahoo Messenger
        SKYPE,  // Skype
        QQ,     // Tencent QQ
        GOOGLE_TALK,    // Google Talk
        ICQ,
        JABBER, // Jabber
        NETMEETING  // Microsoft NetMeeting
    }

    public enum ChannelContactSharingMessageContentContentImageType
    {
        JPeg,
        Png,
        Bitmap
    }
}
