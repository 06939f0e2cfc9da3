using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a part number filter.
    /// </summary>
    /// <seealso cref="ProdCom.ApciPlusWrapper.Domain.IPartNumberFilter" />
    [ExcludeFromCodeCoverage]
    public class PartNumberFilter : IPartNumberFilter
    {
        /// <inheritdoc />
        public IReadOnlyList<string> PartNumbers { get; set; }
    }
}
