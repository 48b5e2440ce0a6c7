/*
 * JWT HMAC algorithms HS256, HS384 and HS512, numbered 0 to 2.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.JWT
{
    public enum JwtHashAlgorithm
    {
        HS256,
        HS384,
        HS512
    }
}
