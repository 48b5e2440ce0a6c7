/*
 * Media parts; Content is 0 and so the default, and Thumb is 1.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public enum MediaPart
    {
        Content,
        Thumb
    }
}
