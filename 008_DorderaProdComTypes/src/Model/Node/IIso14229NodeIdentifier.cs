/*
 * Identifies an ISO 14229 node by its three-part node name (family, type, position) and an integer
 * source address.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface IIso14229NodeIdentifier : INodeIdentifier, IEquatable<IIso14229NodeIdentifier>
    {
        public INodeName NodeName { get; }

        public int SourceAddress { get; }
    }
}
