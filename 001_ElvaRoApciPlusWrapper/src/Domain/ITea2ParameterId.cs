namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Typed equality lets Tea2 IDs compare without casting through IParameterId.
/// </summary>
public interface ITea2ParameterId : IParameterId, IEquatable<ITea2ParameterId>
{
}
