namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;

/// <summary>
/// Adds no members; it is the distinct response type for Tea2Plus parameter control.
/// </summary>
public interface ITea2PlusParameterControlResponse : IParameterControlResponse
{
}
