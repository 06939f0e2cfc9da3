using System;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2 ECU fingerprint.
    /// </summary>
    public class Tea2Fingerprint : FingerprintBase, ITea2Fingerprint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2Fingerprint"/> class.
        /// </summary>
        /// <param name="partnerId">The partner identifier.</param>
        public Tea2Fingerprint(string partnerId)
        {
            // Any failure, whether generating the tester identity or building the wrapped
            // fingerprint, surfaces as InvalidFingerprintException with the original as inner
            // exception.
            try
            {
                var testerIdentity = GenerateTesterIdentity(partnerId);
                Wrapped = new Torronix.ApciPlus.Tea2.Fingerprint(testerIdentity);
            }
            catch (Exception ex)
            {
                throw new InvalidFingerprintException(ex);
            }
        }

        internal Tea2Fingerprint(Torronix.ApciPlus.Tea2.Fingerprint wrapped)
        {
            // Data, TesterIdentity, Date and Identificator all read through the wrapped instance,
            // so it must never be null.
            ArgumentNullException.ThrowIfNull(wrapped);

            Wrapped = wrapped;
        }

        /// <summary>
        /// Gets the wrapped instance.
        /// </summary>
        internal Torronix.ApciPlus.Tea2.Fingerprint Wrapped { get; }

        /// <inheritdoc/>
        public byte[] Data { get => Wrapped.Data; }

        /// <inheritdoc/>
        public string TesterIdentity { get => Wrapped.TesterIdentity; }

        /// <inheritdoc/>
        public DateTime Date { get => Wrapped.Date; }

        /// <inheritdoc/>
        public Tea2FingerprintType? FingerprintType { get; }

        /// <inheritdoc/>
        public byte? Identificator { get => Wrapped.Identificator; }
    }
}
