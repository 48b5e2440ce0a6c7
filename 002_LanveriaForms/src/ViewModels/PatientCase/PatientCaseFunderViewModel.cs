namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseFunderViewModel : BaseViewModel
    {
    }
}
