namespace Lanveria.Forms.ViewModels.Threads
{
    public class FormsDisplayViewModel : BaseViewModel
    {
    }
}
