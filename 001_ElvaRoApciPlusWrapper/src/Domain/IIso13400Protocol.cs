namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Marker for ISO 13400, diagnostics over IP; adds nothing to IProtocol.
/// </summary>
public interface IIso13400Protocol : IProtocol
{
}
