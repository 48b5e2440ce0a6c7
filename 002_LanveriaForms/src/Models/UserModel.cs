namespace Lanveria.Forms.Models
{
    public class UserModel
    {
    }
}
