using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate;

using System;

/// <summary>
/// Represents a fault.
/// </summary>
public interface IFault : IEquatable<IFault>
{
    /// <summary>
    /// Node identifier (CAN ID).
    /// </summary>
    public INodeId NodeId { get; }

    /// <summary>
    /// Gets the fault identifier, which contains the protocol and other protocol-specific information.
    /// </summary>
    public IFaultIdentifier Identifier { get; }

    /// <summary>
    /// Run-time information about the current fault state.
    /// </summary>
    public IFaultStatus FaultStatus { get; }

    /// <summary>
    /// Gets the fault extended data containing timestamps and occurrence information.
    /// </summary>
    public IFaultExtendedData FaultExtendedData { get; }
}
