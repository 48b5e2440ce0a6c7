/*
 * Plain data classes describing one shared contact card: name parts, optional dates, organisation
 * fields, a logo and photo, and lists of addresses, telephones, emails and social entries, each
 * tagged with a type enum. No member has an initializer, so the lists and nested objects are null
 * until assigned.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ContactSharing
{
    public class ContactSharingDetail
    {
        public string MiddleName { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public string NickName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Nullable so a contact without a birthday or anniversary has no date, rather than
        /// DateTime.MinValue.
        /// </summary>
        public global::System.DateTime? BirthDay { get; set; }

        public global::System.DateTime? Anniversary { get; set; }

        /// <summary>
        /// Any entry list may hold several items of the same Type; Preference on each item is the
        /// only ranking field these classes carry.
        /// </summary>
        public List<ContactSharingDetailAdr> Addresses { get; set; }

        public List<ContactSharingDetailTel> Telephones { get; set; }

        public List<ContactSharingDetailEmail> Emails { get; set; }

        public string URL { get; set; }

        public string Title { get; set; }

        public string Role { get; set; }

        public ContactSharingDetailPhoto Logo { get; set; }
        
        public ContactSharingDetailPhoto Photo { get; set; }

        public string Note { get; set; }

        public string Version { get; set; }

        public string Organization { get; set; }

        public string OrganizationalUnit { get; set; }

        public List<ContactSharingDetailSocial> Socials { get; set; }
    }

    /// <summary>
    /// Shared by Logo and Photo; ImageData holds the image as a string and Type records its format.
    /// </summary>
    public class ContactSharingDetailPhoto
    {
        public ContactSharingDetailImageType Type { get; set; }

        public string ImageData { get; set; }
    }

    public class ContactSharingDetailAdr
    {
        public ContactSharingDetailAddressType Type { get; set; }

        public string PoBox { get; set; }

        public string Street { get; set; }

        public string Locality { get; set; }

        public string Region { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }

        /// <summary>
        /// Null when no preference was given, which differs from any numeric rank.
        /// </summary>
        public int? Preference { get; set; }
    }

    /// <summary>
    /// One telephone number with its kind and optional preference.
    /// </summary>
    public class ContactSharingDetailTel
    {
        public ContactSharingDetailTelephoneType Type { get; set; }

        public string Number { get; set; }

        public int? Preference { get; set; }
    }

    /// <summary>
    /// Displayname is kept alongside the address for the email entry.
    /// </summary>
    public class ContactSharingDetailEmail
    {
        public ContactSharingDetailEmailType Type { get; set; }

        public string EmailAddress { get; set; }

        public int? Preference { get; set; }

        public string Displayname { get; set; }
    }

    /// <summary>
    /// ImTypeName is a free-text string stored next to the Type enum value.
    /// </summary>
    public class ContactSharingDetailSocial
    {
        public ContactSharingDetailImType Type { get; set; }

        public string Name { get; set; }

        public string ImTypeName { get; set; }
    }
}
