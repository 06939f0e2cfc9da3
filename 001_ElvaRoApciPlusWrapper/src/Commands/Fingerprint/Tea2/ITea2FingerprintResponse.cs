/*
 * Progress response for a Tea2 fingerprint request, carrying fingerprint lists.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fingerprint.Tea2;

public interface ITea2FingerprintResponse : IProgressResponse
{
    IReadOnlyList<IFingerprints> Fingerprints { get; }
}
