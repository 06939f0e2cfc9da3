namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587;

/// <summary>
/// Fault freeze frame, i.e. the parameters that were associated to a fault at the time when the fault occurred.
/// Freeze frame is requested with DTC_FRZEREQ.
/// </summary>
public interface IJ1587FaultFreezeFrame : IEquatable<IJ1587FaultFreezeFrame>
{
    /// <summary>
    /// A list of parameters from which faults belongs to.
    /// Contains both valid and invalid values.
    /// </summary>
    public IReadOnlyList<IJ1587FaultFreezeFrameData> Data { get; }

    /// <summary>
    /// The times in MGS3.
    /// </summary>
    public IReadOnlyList<int> TimeHeader { get; }
}
