/*
 * TEA2 fingerprint whose type and identifier are nullable, so either may be absent.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2 Fingerprint.
	/// </summary>
    public interface ITea2Fingerprint : IFingerprint
	{
		Tea2FingerprintType? FingerprintType { get; }
		byte? Identificator { get; }
	}
}
