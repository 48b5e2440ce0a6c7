/*
 * Two outgoing priorities, with Low as 0 and High as 1, so the default is Low.
 */
namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public enum OutgoingMessagePriority
    {
        Low = 0,
        High = 1
    }
}
