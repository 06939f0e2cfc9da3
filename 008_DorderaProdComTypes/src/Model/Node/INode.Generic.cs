/*
 * Typed view of a node that narrows the node identifier and connection information to
 * protocol-specific types chosen by the two type parameters.
 */
using Dordera.ProdCom.Types.Model.Connection;
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface INode<TNodeIdentifier, TConnectionSpeed> : INode, IEquatable<INode<TNodeIdentifier, TConnectionSpeed>>
        where TNodeIdentifier : INodeIdentifier
    {
        /// <summary>
        /// Shares its name with INode.NodeIdentifier, so an implementer must supply both members,
        /// one of them explicitly, and which one a caller sees depends on the static type used.
        /// </summary>
        public TNodeIdentifier NodeIdentifier { get; }

        public TConnectionSpeed ConnectionInformation { get; }
    }
}
