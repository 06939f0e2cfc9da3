namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2;

/// <summary>
/// Adds no members; it is the distinct response type for Tea2 parameter control.
/// </summary>
public interface ITea2ParameterControlResponse : IParameterControlResponse
{
}
