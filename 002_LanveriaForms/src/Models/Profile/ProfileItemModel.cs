namespace Lanveria.Forms.Models.Profile
{
    public class ProfileItemModel
    {
    }
}
