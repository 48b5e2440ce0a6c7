/*
 * Popup view model that adds no members of its own to BaseViewModel.
 */
namespace Lanveria.Forms.ViewModels.Shared.Popup
{
    public class NotificationPopupViewModel : BaseViewModel
    {
    }
}
