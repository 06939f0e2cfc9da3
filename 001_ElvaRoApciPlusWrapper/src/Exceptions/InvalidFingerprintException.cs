using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown when a fingerprint cannot be built from the given partner id (Tea2Fingerprint,
/// Tea2PlusFingerprint); the failure is the inner exception, whose message it reports.
/// </summary>
[Serializable]
[ErrorCode(20175)]
public class InvalidFingerprintException : ApciPlusWrapperException
{
    internal InvalidFingerprintException(Exception innerException)
        : base(innerException)
    {
    }
}
