namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Marker for ISO 15765, diagnostics over CAN; adds nothing to IProtocol.
/// </summary>
public interface IIso15765Protocol : IProtocol
{
}
