using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents the results that can occur when programming/update a software/parameter/file(s) on vehicle.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ProgrammingResults : IProgrammingResults
    {
        /// <inheritdoc />
        public IReadOnlyList<ITea2PlusSoftwareDownloadNodeResult> SoftwareDownloadNodeResults { get; set; }

        /// <inheritdoc />
        public ITea2PlusProgrammingResult PreProgrammingResult { get; set; }

        /// <inheritdoc />
        public ITea2PlusProgrammingResult PostProgrammingResult { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<string> StatisticsReport { get; set; }
    }
}
