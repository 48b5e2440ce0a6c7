namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    /// <summary>
    /// Event to signal that channel has been muted on this device
    /// </summary>
    public class ChannelMuted
    {
        public ChannelMuted(string channelId)
        {
            ChannelId = channelId;
        }

        public string ChannelId { get; set; }
    }
}
