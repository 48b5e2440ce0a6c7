namespace Lanveria.Forms.ViewModels.Shared
{
    public class PinNumberViewModel : BaseViewModel
    {
    }
}
