using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

/// <summary>
/// Fault identifier for J1939.
/// </summary>
public interface IJ1939FaultIdentifier : IFaultIdentifier, IEquatable<IJ1939FaultIdentifier>
{
    /// <summary>
    /// Gets the failure mode indicator used in J1939-73.
    /// </summary>
    public byte Fmi { get; }

    /// <summary>
    /// Gets the PSPN and SPN combination.
    /// </summary>
    public uint Identifier { get; }
}
