namespace Lanveria.Forms.ViewModels.Threads
{
    public class FormsSelectorViewModel : BaseViewModel
    {
    }
}
