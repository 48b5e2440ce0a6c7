namespace Lanveria.Forms.ViewModels.Profile
{
    public class GalleryViewModel : BaseViewModel
    {
    }
}
