namespace Lanveria.Mobile.ViewManagement
{
    /// <summary>
    /// Published on the event bus when the chat screen of a channel appears (true) or goes away
    /// (false).
    /// </summary>
    public class ChannelVisibilityChanged
    {
        public ChannelVisibilityChanged(bool isVisible)
        {
            IsVisible = isVisible;
        }

        public bool IsVisible { get; }
    }
}
