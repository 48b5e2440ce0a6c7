/*
 * Declares a handler that exposes a command string and handles one string parameter.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.SystemCommands
{
    public interface SystemCommandHandler
    {
        string Command { get; }

        void Handle(string parameter);
    }
}
