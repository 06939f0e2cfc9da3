namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;

/// <summary>
/// Adds no members; vehicle-wide Tea2Plus updates also derive from this type.
/// </summary>
public interface ITea2PlusParameterUpdateResponse : IParameterUpdateResponse
{
}
