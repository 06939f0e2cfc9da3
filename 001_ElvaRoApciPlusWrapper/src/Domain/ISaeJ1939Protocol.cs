namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Marker for SAE J1939; adds nothing to IProtocol.
/// </summary>
public interface ISaeJ1939Protocol : IProtocol
{
}
