using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents the standard PID filter.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PidFilter : IPidFilter
    {
        /// <inheritdoc />
        public IReadOnlyList<short> Pids { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<byte> Mids { get; set; }
    }
}
