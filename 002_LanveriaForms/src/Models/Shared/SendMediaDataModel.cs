namespace Lanveria.Forms.Models.Shared
{
    public class SendMediaDataModel
    {
    }
}
