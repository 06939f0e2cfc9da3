namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

/// <summary>
/// Identifier of a parameter (PID, PPID, PGN or DOID); parameter ids compare by value.
/// </summary>
public interface IParameterId : IEquatable<IParameterId>
{
}
