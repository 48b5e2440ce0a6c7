namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseCreateViewModel : BaseViewModel
    {
    }
}
