/*
 * Preference keys for the base font size and the review date.
 */
namespace Lanveria.Forms.Models.Enum
{
    public enum PreferenceNames
    {
        BaseFontsize, ReviewDate
    }
}
