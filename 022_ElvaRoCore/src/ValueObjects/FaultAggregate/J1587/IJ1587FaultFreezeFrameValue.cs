using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587;

/// <summary>
/// A fault freeze frame value.
/// </summary>
public interface IJ1587FaultFreezeFrameValue : IEquatable<IJ1587FaultFreezeFrameValue>
{
    public IValue Value { get; }

    /// <summary>
    /// Freeze frames keep invalid values too, so check this before using Value.
    /// </summary>
    public bool IsValid { get; }
}
