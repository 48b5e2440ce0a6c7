/*
 * Empty interface: it requires no members, so implementing it only lets a type, such as the admin
 * demotion message, be referred to and checked as a private group response.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public interface PrivateGroupResponseMessage
    {
    }
}
