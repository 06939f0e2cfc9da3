using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.Logging
{
    /// <summary>
    /// Factory type used for the module loggers, separate from the application factory.
    /// </summary>
    public class ModuleLoggerFactory : LoggerFactory
    {

    }
}
