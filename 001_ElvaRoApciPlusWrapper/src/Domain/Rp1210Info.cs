using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a RP1210 connection.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Rp1210Info : IRp1210Info
    {
        /// <inheritdoc />
        public bool IsConnected { get; set; }

        /// <inheritdoc />
        public string Description { get; set; }

        /// <inheritdoc />
        public IConnection Connection { get; set; }

        /// <inheritdoc />
        public ICarrier Carrier { get; set; }
    }
}
