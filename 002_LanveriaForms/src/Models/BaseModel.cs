namespace Lanveria.Forms.Models
{
    public class BaseModel
    {
    }
}
