using System;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents the result of programming a ECU.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusSoftwareDownloadNodeResult : ITea2PlusSoftwareDownloadNodeResult
    {
        /// <inheritdoc />
        public INodeId NodeId { get; set; }

        /// <inheritdoc />
        public ApciPlusWrapperException Exception { get; set; }

        /// <inheritdoc />
        public bool IsAborted { get; set; }
    }
}
