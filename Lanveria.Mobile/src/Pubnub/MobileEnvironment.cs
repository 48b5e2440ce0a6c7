/*
 * Defines four environment values: Android, iOS, UWP and Hipaa.
 */
namespace Lanveria.Mobile.Pubnub
{
    public enum MobileEnvironment {
        Android, iOS, UWP, Hipaa
    }
}
