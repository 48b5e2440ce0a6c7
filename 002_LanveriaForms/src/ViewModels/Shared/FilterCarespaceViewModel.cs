namespace Lanveria.Forms.ViewModels.Shared
{
    public class FilterCarespaceViewModel : BaseViewModel
    {
    }
}
