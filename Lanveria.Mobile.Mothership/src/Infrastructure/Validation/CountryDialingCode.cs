/*
 * Holds a built-in table of countries and their international dialing codes and turns it into
 * CountryDialingCode objects. Each table entry is a "Country|code" string. GetAll splits every
 * entry at the bar and builds a new list, in table order, on each call. A code is not unique to
 * one country, so a lookup by code can match several entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lanveria.Mobile.Mothership.Infrastructure.Validation
{
    /// <summary>
    /// A country and its international dialing code (digits only, without the "+").
    /// </summary>
    public class CountryDialingCode
    {
        /// <summary>
        /// Entries are sorted by country name. Several countries share a code: Bahamas, Barbados,
        /// Canada, Dominican Republic, Jamaica, Trinidad and Tobago and United States all use 1,
        /// and Kazakhstan and Russia both use 7. Each entry needs exactly one bar, with the name
        /// before it and the digits after it, because GetAll reads only the first two pieces.
        /// </summary>
        private static readonly string[] Codes =
        {
            "Afghanistan|93", "Albania|355", "Algeria|213", "Andorra|376", "Angola|244", "Argentina|54", "Armenia|374",
            "Australia|61", "Austria|43", "Azerbaijan|994", "Bahamas|1", "Bahrain|973", "Bangladesh|880", "Barbados|1",
            "Belarus|375", "Belgium|32", "Belize|501", "Benin|229", "Bhutan|975", "Bolivia|591",
            "Bosnia and Herzegovina|387", "Botswana|267", "Brazil|55", "Brunei|673", "Bulgaria|359", "Burkina Faso|226",
            "Burundi|257", "Cambodia|855", "Cameroon|237", "Canada|1", "Cape Verde|238", "Central African Republic|236",
            "Chad|235", "Chile|56", "China|86", "Colombia|57", "Comoros|269", "Congo|242", "Congo (DRC)|243",
            "Costa Rica|506", "Cote d'Ivoire|225", "Croatia|385", "Cuba|53", "Cyprus|357", "Czech Republic|420",
            "Denmark|45", "Djibouti|253", "Dominican Republic|1", "Ecuador|593", "Egypt|20", "El Salvador|503",
            "Equatorial Guinea|240", "Eritrea|291", "Estonia|372", "Eswatini|268", "Ethiopia|251", "Fiji|679",
            "Finland|358", "France|33", "Gabon|241", "Gambia|220", "Georgia|995", "Germany|49", "Ghana|233",
            "Gibraltar|350", "Greece|30", "Guatemala|502", "Guinea|224", "Guinea-Bissau|245", "Guyana|592", "Haiti|509",
            "Honduras|504", "Hong Kong|852", "Hungary|36", "Iceland|354", "India|91", "Indonesia|62", "Iran|98",
            "Iraq|964", "Ireland|353", "Israel|972", "Italy|39", "Jamaica|1", "Japan|81", "Jordan|962", "Kazakhstan|7",
            "Kenya|254", "Kuwait|965", "Kyrgyzstan|996", "Laos|856", "Latvia|371", "Lebanon|961", "Lesotho|266",
            "Liberia|231", "Libya|218", "Liechtenstein|423", "Lithuania|370", "Luxembourg|352", "Macau|853",
            "Madagascar|261", "Malawi|265", "Malaysia|60", "Maldives|960", "Mali|223", "Malta|356", "Mauritania|222",
            "Mauritius|230", "Mexico|52", "Moldova|373", "Monaco|377", "Mongolia|976", "Montenegro|382", "Morocco|212",
            "Mozambique|258", "Myanmar|95", "Namibia|264", "Nepal|977", "Netherlands|31", "New Zealand|64",
            "Nicaragua|505", "Niger|227", "Nigeria|234", "North Macedonia|389", "Norway|47", "Oman|968", "Pakistan|92",
            "Palestine|970", "Panama|507", "Papua New Guinea|675", "Paraguay|595", "Peru|51", "Philippines|63",
            "Poland|48", "Portugal|351", "Qatar|974", "Romania|40", "Russia|7", "Rwanda|250", "Saudi Arabia|966",
            "Senegal|221", "Serbia|381", "Seychelles|248", "Sierra Leone|232", "Singapore|65", "Slovakia|421",
            "Slovenia|386", "Somalia|252", "South Africa|27", "South Korea|82", "South Sudan|211", "Spain|34",
            "Sri Lanka|94", "Sudan|249", "Suriname|597", "Sweden|46", "Switzerland|41", "Syria|963", "Taiwan|886",
            "Tajikistan|992", "Tanzania|255", "Thailand|66", "Togo|228", "Trinidad and Tobago|1", "Tunisia|216",
            "Turkey|90", "Turkmenistan|993", "Uganda|256", "Ukraine|380", "United Arab Emirates|971",
            "United Kingdom|44", "United States|1", "Uruguay|598", "Uzbekistan|998", "Venezuela|58", "Vietnam|84",
            "Yemen|967", "Zambia|260", "Zimbabwe|263"
        };

        /// <summary>
        /// Both values are stored as given; as in the table, the code is digits with no plus sign.
        /// </summary>
        public CountryDialingCode(string countryName, string dialingCode)
        {
            CountryName = countryName;
            DialingCode = dialingCode;
        }

        public string CountryName { get; }

        public string DialingCode { get; }

        public static List<CountryDialingCode> GetAll()
        {
            // For example, "Albania|355" splits into ["Albania", "355"] and gives CountryName
            // "Albania" and DialingCode "355". The list is new on every call, so a caller can
            // change it without affecting later calls.
            return Codes.Select(n => n.Split('|')).Select(n => new CountryDialingCode(n[0], n[1])).ToList();
        }
    }
}
