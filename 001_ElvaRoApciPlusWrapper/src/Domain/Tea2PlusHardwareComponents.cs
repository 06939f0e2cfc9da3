using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a hardware components.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusHardwareComponents : ITea2PlusHardwareComponents
    {
        /// <inheritdoc />
        public bool IsTea2Plus { get; set; }

        /// <inheritdoc />
        public byte[] MessageData { get; set; }

        /// <inheritdoc />
        public Exception Exception { get; set; }

        /// <inheritdoc />
        public string Make { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IHardwareComponent> Components { get; set; }
    }
}
