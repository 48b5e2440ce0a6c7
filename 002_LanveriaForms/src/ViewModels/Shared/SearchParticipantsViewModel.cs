namespace Lanveria.Forms.ViewModels.Shared
{
    public class SearchParticipantsViewModel : BaseViewModel
    {
    }
}
