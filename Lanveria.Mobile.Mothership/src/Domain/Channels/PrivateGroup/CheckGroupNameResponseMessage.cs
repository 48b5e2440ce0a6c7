/*
 * Reply to a group name check; it adds no fields to ResponseMessageBase.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class CheckGroupNameResponseMessage : ResponseMessageBase
    {
    }
}
