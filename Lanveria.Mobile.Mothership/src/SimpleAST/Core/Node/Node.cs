/*
 * Generic class that declares no members.
 */
namespace Lanveria.Mobile.Mothership.SimpleAST.Core.Node
{
    public class Node<T>
    {
    }
}
