namespace Lanveria.Forms.Models.Threads
{
    public class ForwardMessageModel
    {
    }
}
