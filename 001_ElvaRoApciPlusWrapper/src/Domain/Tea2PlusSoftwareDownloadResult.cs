using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains the results that can occur when software are downloaded to one or more Tea2Plus ECU or one or more bootloader ECU.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusSoftwareDownloadResult : ProgrammingResults, ITea2PlusSoftwareDownloadResult
    {
        /// <inheritdoc />
        public IProgrammingResults BootloaderResults { get; set; }
    }
}
