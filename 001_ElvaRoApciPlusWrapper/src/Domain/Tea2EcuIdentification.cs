using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains ECU identification data.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2EcuIdentification : ITea2EcuIdentification
    {
        /// <inheritdoc />
        public IReadOnlyList<IComponent> Components { get; set; }

        /// <inheritdoc />
        public string SerialNumber { get; set; }

        /// <inheritdoc />
        public string Make { get; set; }

        /// <inheritdoc />
        public string RawHwInfo { get; set; }

        /// <inheritdoc />
        public string RawSwInfo { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<Exception> Exceptions { get; set; }

        /// <inheritdoc />
        public DateTime Date { get; set; }
    }
}
