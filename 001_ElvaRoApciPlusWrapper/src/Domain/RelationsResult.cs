using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a relations request result.
    /// </summary>
    /// <seealso cref="IRelationsResult" />
    [ExcludeFromCodeCoverage]
    public class RelationsResult : IRelationsResult
    {
        /// <inheritdoc />
        public IReadOnlyList<string> RequestedParameterCodes { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<string> RelatedParameterCodes { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IRelation> Relations { get; set; }
    }
}
