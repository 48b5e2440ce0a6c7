/*
 * Declares HL7 patient case data set from a raw string; the ToString that every object inherits
 * already satisfies ToString.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public interface PlatformPatientCaseHL7Data
    {
        string ToString();

        bool SetData(string rawdata);

    }
}
