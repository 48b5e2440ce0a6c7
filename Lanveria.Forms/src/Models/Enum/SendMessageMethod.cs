/*
 * How a message send was triggered: the Enter key or a button press.
 */
namespace Lanveria.Forms.Models.Enum
{
    public enum SendMessageMethod
    {
        Enter, ButtonPress
    }
}
