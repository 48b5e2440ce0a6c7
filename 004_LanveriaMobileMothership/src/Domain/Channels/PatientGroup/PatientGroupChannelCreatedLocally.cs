namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupChannelCreatedLocally
    {
    }
}
