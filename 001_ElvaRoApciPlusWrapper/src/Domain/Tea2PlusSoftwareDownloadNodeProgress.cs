using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents the programming progress of a ECU.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusSoftwareDownloadNodeProgress : ITea2PlusSoftwareDownloadNodeProgress
    {
        /// <inheritdoc />
        public INodeId NodeId { get; set; }

        /// <inheritdoc />
        public ApciPlusWrapperException Error { get; set; }

        /// <inheritdoc />
        public int ProgressPercentage { get; set; }

        /// <inheritdoc />
        public ITea2PlusSoftwareDownloadDetails Details { get; set; }

        /// <inheritdoc />
        public int ProgressPartsPerTenThousand { get; set; }
    }
}
