using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587;

/// <summary>
/// A fault freeze frame data.
/// </summary>
public interface IJ1587FaultFreezeFrameData : IEquatable<IJ1587FaultFreezeFrameData>
{
    /// <summary>
    /// Gets the parameter ID.
    /// </summary>
    public IParameterId ParameterId { get; }

    /// <summary>
    /// The freeze frame values.
    /// </summary>
    public IReadOnlyList<IJ1587FaultFreezeFrameValue> Values { get; }
}
