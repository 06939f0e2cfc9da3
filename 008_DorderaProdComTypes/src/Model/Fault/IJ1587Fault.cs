/*
 * Binds the generic fault to J1587 node and fault identifier types and attaches exactly one freeze
 * frame.
 */
using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IJ1587Fault : IFault<IJ1587NodeIdentifier, IJ1587FaultIdentifier>, IEquatable<IJ1587Fault>
    {
        public IJ1587FaultFreezeFrame FreezeFrame { get; }
    }
}
