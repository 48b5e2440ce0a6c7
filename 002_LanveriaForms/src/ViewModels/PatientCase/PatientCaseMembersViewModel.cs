namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseMembersViewModel : BaseViewModel
    {
    }
}
