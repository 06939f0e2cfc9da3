using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

/// <summary>
/// Fault for J1939 protocol.
/// </summary>
public interface IJ1939Fault : IFault<IJ1939NodeId, IJ1939FaultIdentifier, IJ1939FaultStatus>, IEquatable<IJ1939Fault>
{
    /// <summary>
    /// Gets the status of the fault.
    /// </summary>
    public J1939Status DtcStatus { get; }

    /// <summary>
    /// Gets the caption as described in SAE J1939-73.
    /// </summary>
    public string Caption { get; }

    /// <summary>
    /// Gets the occurrence counter stat indicates the number of times the current fault was active.
    /// </summary>
    public byte Counter { get; }
}
