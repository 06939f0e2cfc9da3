namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Typed equality lets Tea2Plus IDs compare without casting through IParameterId.
/// </summary>
public interface ITea2PlusParameterId : IParameterId, IEquatable<ITea2PlusParameterId>
{
}
