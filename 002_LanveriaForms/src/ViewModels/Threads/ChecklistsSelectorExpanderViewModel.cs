namespace Lanveria.Forms.ViewModels.Threads
{
    public class ChecklistsSelectorExpanderViewModel : BaseViewModel
    {
    }
}
