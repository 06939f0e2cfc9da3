/*
 * Identifies a J1939 node by its integer source address alone.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface IJ1939NodeIdentifier : INodeIdentifier, IEquatable<IJ1939NodeIdentifier>
    {
        public int SourceAddress { get; }
    }
}
