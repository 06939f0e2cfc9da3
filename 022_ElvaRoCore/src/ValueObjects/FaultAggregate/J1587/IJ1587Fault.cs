using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587;

/// <summary>
/// Represents a fault according to the <see cref="ProtocolType.J1587"/> protocol.
/// </summary>
public interface IJ1587Fault : IFault<IMid, IJ1587FaultIdentifier, IJ1587FaultStatus>, IEquatable<IJ1587Fault>
{
    /// <summary>
    /// Gets the Diagnostic Trouble Code (DTC) associated with this fault.
    /// </summary>
    public IDtc Dtc { get; }

    /// <summary>
    /// Determines whether the fault is inactive by the fact that the node has been programmed.
    /// </summary>
    public bool IsInactiveHealed { get; }

    /// <summary>
    /// Determines whether the fault is inactive by that some time has past since it was last active.
    /// </summary>
    public bool IsInactiveRecent { get; }

    /// <summary>
    /// Gets the Diagnostic Object Identifier.
    /// </summary>
    public string Doid { get; }

    /// <summary>
    /// Gets or sets the fault freeze frame.
    /// </summary>
    public IJ1587FaultFreezeFrame? FreezeFrame { get; set; }
}
