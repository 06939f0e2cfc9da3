using System;
using ElvaRo.ApciPlusWrapper.Exceptions;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2Plus ECU fingerprint.
    /// </summary>
    public class Tea2PlusFingerprint : FingerprintBase, ITea2PlusFingerprint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2PlusFingerprint"/> class.
        /// </summary>
        /// <param name="partnerId">The partner identifier.</param>
        public Tea2PlusFingerprint(string partnerId)
        {
            try
            {
                var testerIdentity = GenerateTesterIdentity(partnerId);
                Wrapped = new Fingerprint(testerIdentity);
            }
            catch (Exception ex)
            {
                // Any failure while generating the tester identity or creating the wrapped
                // fingerprint is rethrown as InvalidFingerprintException, keeping the original as
                // inner exception.
                throw new InvalidFingerprintException(ex);
            }
        }

        internal Tea2PlusFingerprint(Fingerprint wrapped)
        {
            // Data, TesterIdentity and Date read through the wrapped instance, so a null one is
            // rejected here rather than on first access.
            ArgumentNullException.ThrowIfNull(wrapped);

            Wrapped = wrapped;
        }

        /// <summary>
        /// Gets the wrapped instance.
        /// </summary>
        internal Fingerprint Wrapped { get; }

        /// <inheritdoc />
        public byte[] Data { get => Wrapped.Data; }

        /// <inheritdoc />
        public string TesterIdentity { get => Wrapped.TesterIdentity; }

        /// <inheritdoc />
        public DateTime Date { get => Wrapped.Date; }

        /// <inheritdoc />
        public SecurityAccessLevel SecurityAccessLevel { get => (SecurityAccessLevel)Wrapped.SecurityAccessLevel; }
    }
}
