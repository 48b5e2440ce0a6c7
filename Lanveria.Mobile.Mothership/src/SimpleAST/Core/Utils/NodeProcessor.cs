/*
 * Internal contract that processes one Node<T> at a time.
 */
using Lanveria.Mobile.Mothership.SimpleAST.Core.Node;

namespace Lanveria.Mobile.Mothership.SimpleAST.Core.Utils
{
    interface NodeProcessor<T>
    {
        void processNode(Node<T> node);
        
    }
}
