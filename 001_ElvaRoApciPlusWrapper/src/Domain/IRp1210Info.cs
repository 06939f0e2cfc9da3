namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Adds no members; it is the connection info type for RP1210.
/// </summary>
public interface IRp1210Info : IConnectionInfo
{
}
