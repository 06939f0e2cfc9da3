using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Logging.Production;
using Torronix.ApciPlus.Logging.TeaCoreLogger;
using System;
using System.Linq;

namespace Torronix.ApciPlus.DependencyInjection
{
    /// <summary>
    /// Provides extension methods for configuring logging services with support for file-based logging
    /// and dependency injection.
    /// </summary>
    static public class LoggingServiceCollectionExtensions
    {
        /// <summary>
        /// Adds APCI+ Serilog logging to the specified service collection without a file logging configuration.
        /// </summary>
        /// <param name="services">The service collection to which Serilog logging will be added. Cannot be null.</param>
        /// <returns>The same service collection instance with Serilog logging registered.</returns>
        public static IServiceCollection AddApciPlusSerilog(this IServiceCollection services)
        {
            // A null file configuration is passed on, so the production setup decides the file
            // logging defaults.
            return services.AddApciPlusSerilog(null);
        }

        /// <summary>
        /// Adds APCI+ Serilog logging to the specified service collection using an optional file
        /// logging configuration.
        /// </summary>
        /// <remarks>If an <see cref="ApciLoggerFactory"/> is already registered, the service collection
        /// is returned unchanged.</remarks>
        /// <param name="services">The service collection to which Serilog logging will be added. Cannot be null.</param>
        /// <param name="writeToFileConfiguration">An optional configuration that specifies file logging settings.</param>
        /// <returns>The same IServiceCollection instance with Serilog logging configured.</returns>
        public static IServiceCollection AddApciPlusSerilog(this IServiceCollection services, WriteToFileConfiguration writeToFileConfiguration)
        {
            // Only an existing ApciLoggerFactory registration stops this. Calling
            // AddApciPlusLogging directly has no such check, so calling it twice adds a second
            // singleton descriptor.
            if (services.Any<ServiceDescriptor>(descriptor => descriptor.ServiceType == typeof(ApciLoggerFactory)))
            {
                return services;
            }

            return services.AddApciPlusLogging(builder =>
            {

                // This runs straight away inside AddApciPlusLogging, not when the container
                // resolves the factory. The Serilog logger is built while services are being
                // registered.
                var serilogLogger = ProductionSetup.CreateLoggerConfiguration(writeToFileConfiguration);

                builder.AddSerilog(serilogLogger);
            });
        }

        /// <summary>
        /// Adds APCI+ logging services to the specified service collection and configures the logging factory.
        /// </summary>
        /// <param name="services">The service collection to which the logging services will be added. Cannot be null.</param>
        /// <param name="configure">An optional callback that configures the logging factory. Can be null if no additional configuration is required.
        /// </param>
        /// <returns>The same service collection instance with logging services configured.</returns>
        public static IServiceCollection AddApciPlusLogging(this IServiceCollection services, Action<ApciLoggerFactory> configure)
        {
            // The factory is created and configured here, before any service provider exists. That
            // lets the startup hook later hand this same instance to the static logger factory.
            ApciLoggerFactory loggerFactory = new ApciLoggerFactory();

            if (configure != null)
            {
                // A null callback leaves the factory with no providers added.
                configure(loggerFactory);
            }

            // Registered as a ready-made instance, so every resolution returns this exact object.
            services.Add(ServiceDescriptor.Singleton<ApciLoggerFactory>(loggerFactory));

            return services;
        }

        /// <summary>
        /// Adds module-specific logging services to the application's service collection.
        /// </summary>
        /// <param name="services">The service collection to which module logging services will be added. Cannot be null.</param>
        /// <param name="configure">A delegate that configures the module logging factory. Cannot be null.</param>
        /// <returns>The same service collection instance with module logging services added.</returns>
        public static IServiceCollection AddModuleLogging(this IServiceCollection services, Action<Torronix.ApciPlus.Logging.ModuleLoggerFactory> configure)
        {
            // The flag is process-wide on the shared ModuleLog. Whichever of this method or
            // AddLegacyModuleLogging runs last decides which logger is used.
            ModuleLog.Instance.UseLegacyLogger = false;
            ModuleLoggerFactory loggerFactory = new ModuleLoggerFactory();
            // There is no null check. A null delegate throws here, before anything is registered.
            configure(loggerFactory);

            services.Add(ServiceDescriptor.Singleton<ModuleLoggerFactory>(loggerFactory));
            // The static factory is initialized at registration time with the same instance the
            // container holds. Static callers work before the provider is built.
            StaticModuleLoggerFactory.Instance.Initialize(loggerFactory);

            return services;
        }

        /// <summary>
        /// Adds support for legacy module logging using the specified configuration and buffer size.
        /// </summary>
        /// <param name="services">The service collection to which the legacy module logging support is added. Cannot be null.</param>
        /// <param name="configuration">The configuration object that specifies how module logs are handled.</param>
        /// <param name="maximumEventsInBuffer">The maximum number of log events that can be buffered before being flushed.</param>
        /// <returns>The same service collection instance with legacy module logging support added.</returns>
        public static IServiceCollection AddLegacyModuleLogging(this IServiceCollection services, ModuleLogFileConfiguration configuration, uint maximumEventsInBuffer)
        {
            // Sets shared static state only and registers nothing in the container. Appending on
            // the next flush is always on in this overload.
            ModuleLog.Instance.UseLegacyLogger = true;
            ModuleLog.Instance.EnableFlush(configuration, maximumEventsInBuffer, true);
            return services;
        }

        /// <summary>
        /// Adds support for legacy module logging to the specified service collection using the provided
        /// configuration and buffer settings.
        /// </summary>
        /// <param name="services">The service collection to which legacy module logging support will be added. Cannot be null.</param>
        /// <param name="configuration">The configuration object that specifies how legacy module logs are handled.</param>
        /// <param name="maximumEventsInBuffer">The maximum number of log events that can be buffered in memory before being flushed.</param>
        /// <param name="appendOnNextFlush">A value indicating whether log events should be appended on the next flush
        /// operation.</param>
        /// <returns>The same IServiceCollection instance with legacy module logging support configured.</returns>
        public static IServiceCollection AddLegacyModuleLogging(this IServiceCollection services, ModuleLogFileConfiguration configuration, uint maximumEventsInBuffer, bool appendOnNextFlush)
        {
            // Same as the overload above, but the caller chooses whether the next flush appends.
            ModuleLog.Instance.UseLegacyLogger = true;
            ModuleLog.Instance.EnableFlush(configuration, maximumEventsInBuffer, appendOnNextFlush);
            return services;
        }

        /// <summary>
        /// Adds APCI+ TeaCore logging services to the specified service collection, configured to write logs to a custom
        /// folder path.
        /// </summary>
        /// <param name="services">The service collection to which the TeaCore logging services will be added. Cannot be null.</param>
        /// <param name="customLogPath">The folder path for storing TeaCore log files. May be <see langword="null"/>.
        /// </param>
        /// <returns>The same service collection instance with TeaCore logging services added.</returns>
        public static IServiceCollection AddTeaCoreLogging(this IServiceCollection services, string customLogPath)
        {
            // A null path goes straight to the production setup, which chooses the folder.
            var teaCoreLogger = ProductionSetup.CreateTeacoreLoggerConfiguration(customLogPath);

            return services.AddTeaCoreLogging(teaCoreLogger);
        }

        /// <summary>
        /// Initializes the TeaCore cloud log with the specified Serilog logger.
        /// </summary>
        /// <param name="services">The service collection.</param>
        /// <param name="teacoreLogger">The Serilog <see cref="Serilog.ILogger"/> instance to use for TeaCore logging.</param>
        /// <returns>The same <see cref="IServiceCollection"/> instance.</returns>
        private static IServiceCollection AddTeaCoreLogging(this IServiceCollection services, Serilog.ILogger teacoreLogger)
        {
            // CloudLog is a static sink, initialized as soon as this runs. The LoggerFactory
            // created here is not added to the container. Calling this again re-initializes
            // CloudLog with a new factory.
            CloudLog.Initialize(LoggerFactory.Create(builder =>
            builder.AddSerilog(teacoreLogger)));
            return services;
        }


    }
}
