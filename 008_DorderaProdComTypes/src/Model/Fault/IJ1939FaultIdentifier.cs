/*
 * Identifies a J1939 fault by its integer suspect parameter number plus a failure mode identifier
 * byte.
 */
using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IJ1939FaultIdentifier : IFaultIdentifier, IEquatable<IJ1939FaultIdentifier>
    {
        public int SuspectParameterNumber { get; }

        // Not used with new formats (MDF5)
        public byte FailureModeIdentifier { get; }
    }
}
