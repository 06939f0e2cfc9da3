/*
 * Identifies a J1587 node by a single integer Mid value.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface IJ1587NodeIdentifier : INodeIdentifier, IEquatable<IJ1587NodeIdentifier>
    {
        public int Mid { get; }
    }
}
