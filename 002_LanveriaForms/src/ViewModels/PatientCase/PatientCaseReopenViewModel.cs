namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseReopenViewModel : BaseViewModel
    {
    }
}
