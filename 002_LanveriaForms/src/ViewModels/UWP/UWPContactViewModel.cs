namespace Lanveria.Forms.ViewModels.UWP
{
    public class UWPContactViewModel : BaseViewModel
    {
    }
}
