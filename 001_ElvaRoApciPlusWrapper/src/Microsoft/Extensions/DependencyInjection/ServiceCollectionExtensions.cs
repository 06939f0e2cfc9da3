/*
 * Registers two Serilog loggers for the Torronix APCI+ library on a service collection, both built
 * from one LogOptions instance that the optional callback fills in. The info logger is built
 * inside the callback passed to AddApciPlusLogging, registered under the key "apciInfo" and added
 * to that library's logging factory. The debug logger is built at once, registered under
 * "apciDebug" and handed to module logging. Both are skipped when neither console nor file output
 * is enabled, and both file names embed the same startup time text.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.ApciPlusWrapper.Options;
using ElvaRo.ApciPlusWrapper.Services;
using ElvaRo.SharedKernel.Constants;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.DependencyInjection;
using Torronix.ApciPlus.Logging;
using TimeProvider = ElvaRo.SharedKernel.Constants.TimeProvider;

namespace Microsoft.Extensions.DependencyInjection
{
    internal static class ServiceCollectionExtensions
    {
        /// <summary>
        /// The attribute tells callers the result is non-null whenever self is non-null; a null
        /// collection is returned as is and no logging is set up.
        /// </summary>
        [return: NotNullIfNotNull(nameof(self))]
        internal static IServiceCollection? ConfigureApciPlusLogging(this IServiceCollection? self, Action<LogOptions>? logOptions = default)
        {
            if (self == null)
            {
                return self;
            }

            LogOptions apciLogOptions = new();
            // LogOptions defaults stand unless the action changes them; a null action keeps every
            // default.
            logOptions?.Invoke(apciLogOptions);

            // The two templates differ only in how wide the source context is padded (30
            // characters for info, 4 for debug); both print the timestamp with seven
            // fractional-second digits and offset, a five-character upper-case level, the message
            // and any exception.
            const string outputApciLogTemplate = "[{Timestamp:yyyy-MM-ddTHH:mm:ss.fffffffzzz}]\t[{Level:u5}]\t{SourceContext,-30:l}\t{Message:lj}{NewLine}{Exception}";
            const string outputApciDebugTemplate = "[{Timestamp:yyyy-MM-ddTHH:mm:ss.fffffffzzz}]\t[{Level:u5}]\t{SourceContext,-4:l}\t{Message:lj}{NewLine}{Exception}";

            self.AddApciPlusLogging(factory =>
            {
                // Returning here leaves the APCI+ logging factory without a Serilog provider.
                if (!apciLogOptions.Console.IsEnabled && !apciLogOptions.File.IsEnabled)
                {
                    return;
                }

                FileInfo logFileApci = new(Path.Combine(apciLogOptions.File.Directory.FullName, $"ApciInfo_{TimeProvider.StartupDateTimeText}.log"));

                LogEventLevel logLevel = apciLogOptions.Severity.ConvertToSerilog();

                LoggerConfiguration? loggerConfiguration = new LoggerConfiguration()
                    .MinimumLevel.Is(logLevel)
                    .Enrich.FromLogContext();

                if (apciLogOptions.File.IsEnabled)
                {
                    // The file sink sits in a sub-logger with its own level, rolls to a new file
                    // when FileSize is reached and keeps at most RetainedFileCountLimit files.
                    loggerConfiguration = loggerConfiguration.WriteTo.Logger(lc => _ = lc.WriteTo.File(logFileApci.FullName, logLevel, outputTemplate: outputApciLogTemplate, fileSizeLimitBytes: apciLogOptions.File.FileSize, flushToDiskInterval: apciLogOptions.File.FlushToDiskInterval, rollOnFileSizeLimit: true, retainedFileCountLimit: apciLogOptions.File.RetainedFileCountLimit));
                }
                
                if (apciLogOptions.Console.IsEnabled)
                {
                    loggerConfiguration = loggerConfiguration.WriteTo.Console(logLevel, outputTemplate: outputApciLogTemplate);
                }

                Logger? logger = loggerConfiguration.CreateLogger();

                self.AddKeyedSingleton<ILogger>("apciInfo", logger);

                factory.AddSerilog(logger);
            });

            // Same condition as the info check above, so either both loggers are created or
            // neither is.
            if (apciLogOptions.Console.IsEnabled || apciLogOptions.File.IsEnabled)
            {
                FileInfo logFileApciDebug = new(Path.Combine(apciLogOptions.File.Directory.FullName, $"ApciDebug_{TimeProvider.StartupDateTimeText}.log"));

                LogEventLevel logLevelDebug = apciLogOptions.Severity.ConvertToSerilog();

                LoggerConfiguration? loggerConfigurationDebug = new LoggerConfiguration()
                    .MinimumLevel.Is(logLevelDebug)
                    .Enrich.FromLogContext()
                    .Enrich.WithThreadId();

                if (apciLogOptions.File.IsEnabled)
                {
                    // Debug file writes go through an async sink; blockWhenFull makes logging
                    // calls wait when its buffer is full rather than drop events, and
                    // RetainedDebugFileCountLimit sets a separate retention count.
                    loggerConfigurationDebug = loggerConfigurationDebug.WriteTo.Async(a => a.File(logFileApciDebug.FullName, logLevelDebug, outputTemplate: outputApciDebugTemplate, fileSizeLimitBytes: apciLogOptions.File.FileSize, flushToDiskInterval: apciLogOptions.File.FlushToDiskInterval, rollOnFileSizeLimit: true, retainedFileCountLimit: apciLogOptions.File.RetainedDebugFileCountLimit), blockWhenFull: true);
                }

                // With only console output enabled, this logger has no sink, so its events are
                // discarded.
                Logger? debugLogger = loggerConfigurationDebug.CreateLogger();

                self.AddKeyedSingleton<ILogger>("apciDebug", debugLogger);

                self.AddModuleLogging(moduleLoggerFactory =>
                {
                    moduleLoggerFactory.AddSerilog(debugLogger);
                });
            }

            return self;
        }               
    }
}
