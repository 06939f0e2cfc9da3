using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.DependencyInjection
{
    /// <summary>
    /// Settings read by the Windows registration path; other platforms ignore them. Defaults apply
    /// when no options are passed.
    /// </summary>
    public class ApciPlusOptions
    {
        public LogLevel ModuleLogLevel { get; set; } = LogLevel.Debug;

        /// <summary>
        /// Gets or sets the name of the encryption provider container.
        /// </summary>
        public string EncryptionProviderContainerName { get; set; } = "APCI+ key container";
    }
}
