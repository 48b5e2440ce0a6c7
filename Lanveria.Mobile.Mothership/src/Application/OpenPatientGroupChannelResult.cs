/*
 * Carries the outcome of opening a patient group channel: a success flag, plus the channel or a
 * reason text.
 */
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;

namespace Lanveria.Mobile.Mothership.Application
{
    public class OpenPatientGroupChannelResult
    {
        public OpenPatientGroupChannelResult(bool success, PatientGroupChannel channel)
        {
            Success = success;
            Channel = channel;
        }

        /// <summary>
        /// Reason and channel both default to null, so passing only false yields a failure with
        /// neither set.
        /// </summary>
        public OpenPatientGroupChannelResult(bool success, string reason = null, PatientGroupChannel channel = null)
        {
            Success = success;
            Channel = channel;
            Reason = reason;
        }

        public bool Success { get; }
        public PatientGroupChannel Channel { get; }
        public string Reason { get; }
    }
}
