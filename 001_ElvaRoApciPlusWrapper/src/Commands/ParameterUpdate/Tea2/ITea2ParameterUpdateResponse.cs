namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;

/// <summary>
/// Adds no members; it is the distinct response type for Tea2 parameter updates.
/// </summary>
public interface ITea2ParameterUpdateResponse : IParameterUpdateResponse
{
}
