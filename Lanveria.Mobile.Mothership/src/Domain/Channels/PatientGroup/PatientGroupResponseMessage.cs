/*
 * Empty interface: it requires no members, so implementing it only lets a type be referred to and
 * checked as a patient group response.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public interface PatientGroupResponseMessage
    {
    }
}
