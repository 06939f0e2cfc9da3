using System;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains security data used in TEA2 Security Access.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SecurityData : ISecurityData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityData"/> class.
        /// </summary>
        /// <param name="wrapped">The wrapped instance.</param>
        /// <exception cref="ArgumentNullException"></exception>
        internal SecurityData(Torronix.ApciPlus.Tea2Plus.ISecurityData wrapped)
        {
            // Every member delegates to the wrapped instance, so a null one is rejected here
            // rather than failing later on first access.
            ArgumentNullException.ThrowIfNull(wrapped);

            Wrapped = wrapped;
        }

        /// <summary>
        /// Gets the wrapped instance.
        /// </summary>
        internal Torronix.ApciPlus.Tea2Plus.ISecurityData Wrapped { get; }

        /// <inheritdoc/>
        public byte AccessLevel => Wrapped.AccessLevel;

        /// <inheritdoc/>
        public byte[] AccessDataRecord => Wrapped.AccessDataRecord;

        /// <inheritdoc/>
        public byte[] CalculateKey(byte[] seed)
        {
            // The seed is passed through unchanged; validating seed length and content is left to
            // the wrapped implementation.
            return Wrapped.CalculateKey(seed);
        }
    }
}
