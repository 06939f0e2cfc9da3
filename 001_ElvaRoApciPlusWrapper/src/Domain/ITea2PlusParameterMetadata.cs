namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Adds no members; it is the Tea2Plus metadata type.
/// </summary>
public interface ITea2PlusParameterMetadata : IParameterMetadata
{
}
