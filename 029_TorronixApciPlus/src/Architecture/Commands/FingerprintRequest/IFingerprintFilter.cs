namespace Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;

/// <summary>
/// Filter of a fingerprint request.
/// </summary>
public interface IFingerprintFilter : IFilter
{
}
