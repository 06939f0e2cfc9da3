/*
 * Enumerations for release kind, hash and key algorithms, plus a licence-check interface whose
 * single method takes no arguments and returns nothing.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Data
{
	public enum IsReleaseEnum {
		Release,
		PRV
	}
	public enum HashAlgorithm {
        SHA1 = 0,
		SHA256 = 1, //only for comptibility reason
		SHA512 = 2
	}

	public enum KeyTypeAlgorithm {
		RSA1024,
		ED25519
	}
}

namespace Torronix.ApciPlus.Data.Licensing
{
    public interface IPrvLicenseVerifier
    {
        void CheckLicense();
    }
}
