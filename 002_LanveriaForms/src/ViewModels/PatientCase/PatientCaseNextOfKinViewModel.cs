namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseNextOfKinViewModel : BaseViewModel
    {
    }
}
