namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Wraps a required read-only list of fingerprints.
/// </summary>
public class Fingerprints : IFingerprints
{
    public required IReadOnlyList<IFingerprint> FingerprintList { get; set; }
}
