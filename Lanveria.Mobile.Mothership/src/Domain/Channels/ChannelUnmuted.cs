namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    /// <summary>
    /// Event to signal that channel has been unmuted on this device
    /// </summary>
    public class ChannelUnmuted
    {
        public ChannelUnmuted(string channelId)
        {
            ChannelId = channelId;
        }

        public string ChannelId { get; set; }
    }
}
