namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    /// <summary>
    /// Represents a channel on which the server sends messages to the local user.
    /// </summary>
    public interface ServerChannel : Channel
    {
    }
}
