/*
 * Values are distinct bits, 0x01 and 0x02.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public enum PatientCasePriorityFlags
    {
        Normal = 0x01,
        High = 0x02
    }
}
