using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains ECU request properties.
    /// </summary>
    /// <seealso cref="ProdCom.ApciPlusWrapper.Domain.ITea2NodeRequestProperties" />
    [ExcludeFromCodeCoverage]
    public class Tea2NodeRequestProperties : ITea2NodeRequestProperties
    {
        /// <inheritdoc />
        public Tea2NodeProperties Flags { get; set; }

        /// <inheritdoc />
        public int ProductId { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<Tea2ModuleType> SubAssemblyTypes { get; set; }
    }
}
