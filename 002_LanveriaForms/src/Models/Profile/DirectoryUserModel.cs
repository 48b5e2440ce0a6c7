namespace Lanveria.Forms.Models.Profile
{
    public class DirectoryUserModel
    {
    }
}
