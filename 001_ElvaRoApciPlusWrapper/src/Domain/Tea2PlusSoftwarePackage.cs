using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a software package for programming a TEA2Plus node.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusSoftwarePackage : ITea2PlusSoftwarePackage
    {
        /// <inheritdoc />
        public string ProgrammingSpecificationXml { get; set; }

        /// <inheritdoc />
        public ITea2PlusNode Node { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<string> ContentReferenceList { get; set; }
    }
}
