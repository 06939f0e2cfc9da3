using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents the standard PPID filter.
    /// </summary>
    /// <seealso cref="ProdCom.ApciPlusWrapper.Domain.ITea2ParameterFilter" />
    [ExcludeFromCodeCoverage]
    public class PpidFilter : IPpidFilter
    {
        /// <inheritdoc />
        public IReadOnlyList<short> Ppids { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IMidMswDst1Tuple> Msws { get; set; }
    }
}
