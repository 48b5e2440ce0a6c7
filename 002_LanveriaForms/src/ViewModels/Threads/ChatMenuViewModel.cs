namespace Lanveria.Forms.ViewModels.Threads
{
    public class ChatMenuViewModel : BaseViewModel
    {
    }
}
