namespace Lanveria.Forms.ViewModels.Shared.Media
{
    public class ImageInfoViewModel : BaseViewModel
    {
    }
}
