/*
 * Personal titles with explicit numbers 0 to 5, fixing each title's integer value.
 */
namespace Lanveria.Forms.Models.Enum
{
    public enum Titles
    {
        Mr = 0,
        Mrs = 1,
        Dr = 2,
        Ms = 3,
        Prof =4,
        Sr = 5
    }
}
