/*
 * Two-valued switch for turning retrying off or on.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public enum RetryMode
    {
        Off,
        On
    }
}
