using System;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// This class is only used within a command that wants to detect fingerprints in a ECU or in the vehicle
    /// </summary>
    public class FingerprintFilter : IFingerprintFilter
    {
        /// <summary>
        /// For Fingerprint requests with a detectable in multiple applications
        /// </summary>
        /// <param name="fingerprintType"></param>
        /// <param name="identificator"></param>
        public FingerprintFilter(FingerprintType fingerprintType, byte identificator)
        {
            // The identificator tells apart several applications that share one fingerprint type.
            FingerprintType = fingerprintType;
            Identificator = identificator;
        }

        /// <summary>
        /// For Fingerprint requests with only one application to be detected
        /// </summary>
        /// <param name="fingerprintType"></param>
        public FingerprintFilter(FingerprintType fingerprintType)
        {
            // Identificator stays 0 here, and that value is sent with the request.
            FingerprintType = fingerprintType;
        }

        public byte Identificator { get; }

        public FingerprintType FingerprintType { get; }

        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Always copies the identificator, so a clone of a single-application filter carries 0
        /// like the original.
        /// </summary>
        public FingerprintFilter Clone() => new FingerprintFilter(this.FingerprintType, this.Identificator);
    }
}
