using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents the standard parameter filter.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2ParameterCodeFilter : ITea2ParameterCodeFilter
    {
        /// <inheritdoc />
        public IReadOnlyList<IMidMswDst1Tuple> Msws { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<string> ParameterCodes { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<byte> Levels { get; set; }

        /// <inheritdoc />
        public int? Group { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<int> InclusiveFilterIds { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<int> ExclusiveFilterIds { get; set; }

        /// <inheritdoc />
        public int? ProductId { get; set; }
    }
}
