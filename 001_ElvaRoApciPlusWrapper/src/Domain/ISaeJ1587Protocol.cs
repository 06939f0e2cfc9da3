namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Marker for SAE J1587; adds nothing to IProtocol.
/// </summary>
public interface ISaeJ1587Protocol : IProtocol
{
}
