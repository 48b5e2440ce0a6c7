/*
 * Navigation request carrying a single channel identifier, fixed at construction and read-only
 * afterwards.
 */
namespace Lanveria.Forms.ViewManagement
{
    public class ChannelNavigationRequest : NavigationRequest
    {
        public ChannelNavigationRequest(string channelId)
        {
            ChannelId = channelId;
        }

        public string ChannelId { get; }
    }
}
