/*
 * An abstract base type for navigation requests; it declares no members.
 */
namespace Lanveria.Forms.ViewManagement
{
    public abstract class NavigationRequest
    {
    }
}
