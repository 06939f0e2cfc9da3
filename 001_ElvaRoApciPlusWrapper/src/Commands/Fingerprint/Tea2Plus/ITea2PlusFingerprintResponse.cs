/*
 * Progress response for a Tea2Plus fingerprint request, carrying fingerprint lists.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fingerprint.Tea2Plus;

public interface ITea2PlusFingerprintResponse : IProgressResponse
{
    IReadOnlyList<IFingerprints> Fingerprints { get; }
}
