/*
 * Three image info kinds, Tag, Pin and New, numbered 0 to 2.
 */
namespace Lanveria.Forms.Models.Enum
{
    public enum ImageInfoTypes
    {
        Tag, Pin, New
    }
}
