namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseCreateMembersViewModel : BaseViewModel
    {
    }
}
