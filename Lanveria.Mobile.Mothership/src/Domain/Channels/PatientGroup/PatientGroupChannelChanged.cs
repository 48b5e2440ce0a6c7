/*
 * Describes a change to a patient group channel, given by its server channel id and an operation.
 * A local channel id can be attached only through the three-argument constructor and is read back
 * through GetLocalChannelIdFromChannelOpenedOnServer.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupChannelChanged
    {
        /// <summary>
        /// Stays null when the two-argument constructor is used, so the getter then returns null;
        /// readonly, so it cannot change after construction.
        /// </summary>
        private readonly string _localChannelId;

        public PatientGroupChannelChanged(string serverChannelId, PatientGroupChannelOperation operation)
        {
            ServerChannelId = serverChannelId;
            Operation = operation;
        }

        public PatientGroupChannelChanged(string serverChannelId, PatientGroupChannelOperation operation,
            string localChannelId)
        {
            _localChannelId = localChannelId;
            ServerChannelId = serverChannelId;
            Operation = operation;
        }

        public string ServerChannelId { get; set; }

        public PatientGroupChannelOperation Operation { get; set; }

        public string GetLocalChannelIdFromChannelOpenedOnServer()
        {
            return _localChannelId;
        }
    }
}
