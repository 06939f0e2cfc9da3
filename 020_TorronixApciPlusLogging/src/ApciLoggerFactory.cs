/*
 * Empty subclass of the framework LoggerFactory; StaticLoggerFactory.Initialize accepts only this
 * type.
 */
using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.Logging
{
    public class ApciLoggerFactory : LoggerFactory
    {

    }
}
