/*
 * Base for all node identifiers; it only carries the node's communication protocol.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface INodeIdentifier : IEquatable<INodeIdentifier>
    {
        public CommunicationProtocol CommunicationProtocol { get; }
    }
}
