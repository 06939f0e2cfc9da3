using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Fingerprint.Tea2
{
    /// <summary>
    ///     Represents the response to a <see cref="Tea2FingerprintRequest" />.
    /// </summary>
    public class Tea2FingerprintResponse : ITea2FingerprintResponse
    {
        /// <summary>
        ///     Gets and sets collection of fingerprints found.
        /// </summary>
        public IReadOnlyList<IFingerprints> Fingerprints { get; set; }

        /// <summary>
        ///     Gets and sets the progress of the operation in a 0 - 100 %
        ///     interval.
        /// </summary>
        public uint Progress { get; set; }

        /// <summary>
        ///     Gets and sets whether the operation was cancelled. A value of
        ///     <c>null</c> indicates that the operation has not been started yet.
        /// </summary>
        public bool? Cancelled { get; set; }

        /// <summary>
        ///     Gets and sets the error that may have occurred during the
        ///     operation.
        /// </summary>
        public ApciPlusWrapperException Error { get; set; }
    }
}
