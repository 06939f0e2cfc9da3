namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2PLUS Fingerprint.
	/// </summary>
    public interface ITea2PlusFingerprint : IFingerprint
    {
        /// <summary>
        /// Access level to be used when retrieving the flash memory fingerprint from
        /// an ECU with enhanced security.
        /// </summary>
        SecurityAccessLevel SecurityAccessLevel { get; }
    }
}
