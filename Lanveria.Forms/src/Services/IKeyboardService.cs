/*
 * A single platform hook that hides the on-screen keyboard.
 */
namespace Lanveria.Forms.Services
{
    public interface IKeyboardService
    {
        void HideKeyboard();
    }
}
