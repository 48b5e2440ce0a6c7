namespace Lanveria.Forms.ViewModels.Threads
{
    public class DeliveryReportViewModel : BaseViewModel
    {
    }
}
