namespace Lanveria.Forms.ViewModels.Shared
{
    public class SearchPhoneContactsViewModel : BaseViewModel
    {
    }
}
