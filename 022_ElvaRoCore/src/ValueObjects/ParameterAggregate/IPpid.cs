namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

/// <summary>
/// SAE J1587 parameter PPID.
/// </summary>
public interface IPpid : IParameterId, IEquatable<IPpid>
{
    /// <summary>
    /// Gets the number representing the PPID.
    /// </summary>
    public ushort Number { get; }
}
