namespace Lanveria.Forms.ViewModels.Threads
{
    public class ContactSharingDetailSelectionViewModel : BaseViewModel
    {
    }
}
