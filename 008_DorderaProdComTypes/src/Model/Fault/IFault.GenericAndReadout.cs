using Dordera.ProdCom.Types.Model.Node;
using System.Collections.Generic;
using System;

namespace Dordera.ProdCom.Types.Model.Fault
{
    // Do NOT create Lists of this interface, use List of TFault instead
    public partial interface IFault : IEquatable<IFault>
    {
    }

    // Do NOT create Lists of this interface, use List of TFault instead
    public interface IFault<TNodeIdentifier, TFaultIdentifier> : IFault, IEquatable<IFault>, IEquatable<IFault<TNodeIdentifier, TFaultIdentifier>>
        where TNodeIdentifier : INodeIdentifier
        where TFaultIdentifier : IFaultIdentifier
    {
        /// <summary>
        /// Ties the fault to the unit that reported it, so the same fault identifier on two units
        /// gives two distinct faults.
        /// </summary>
        public TNodeIdentifier NodeIdentifier { get; }

        public TFaultIdentifier Identifier { get; }
    }

    /// <summary>
    /// One entry of a fault read: a fault, the lamp state, or the error that stopped the read.
    /// </summary>
    public interface IFaultsReadout : IEquatable<IFaultsReadout>
    {
        /// <summary>
        /// Typed as the non-generic IFault, so callers must cast to the protocol-specific fault to
        /// reach its identifier.
        /// </summary>
        public IFault Fault { get; }
        public IJ1939Lamps Lamps { get; }
        public Error.IProdComError ReadoutError { get; }
    }
}
