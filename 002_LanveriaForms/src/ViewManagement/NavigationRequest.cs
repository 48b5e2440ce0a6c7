namespace Lanveria.Forms.ViewManagement
{
    public class NavigationRequest
    {
    }
}
