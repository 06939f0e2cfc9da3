using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a software package for programming a TEA2 node.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2SoftwarePackage : ITea2SoftwarePackage
    {
        /// <inheritdoc />
        public ITea2Node Node { get; set; }

        /// <inheritdoc />
        public byte[] Data { get; set; }
    }
}
