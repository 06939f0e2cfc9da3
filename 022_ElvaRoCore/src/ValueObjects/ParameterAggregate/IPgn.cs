namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

/// <summary>
/// A parameter group, optionally narrowed to one SPN when Spn is set.
/// </summary>
public interface IPgn : IParameterId, IEquatable<IPgn>
{
    /// <summary>
    /// Gets the parameter group number.
    /// </summary>
    public uint Number { get; }

    /// <summary>
    /// Gets the suspect parameter number.
    /// </summary>
    public uint? Spn { get; }
}
