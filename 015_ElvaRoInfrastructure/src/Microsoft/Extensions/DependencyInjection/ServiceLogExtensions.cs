/*
 * Builds up to three independent Serilog loggers from the log options and registers each as a
 * keyed singleton ILogger under prodCom, header or akka. All three share one minimum level. Their
 * file names share the startup time text, so the files of one run carry the same suffix. Header
 * and akka files are written only when file logging is on, and console output is attached only to
 * the prodCom and akka loggers.
 */
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.Domain;
using ElvaRo.SharedKernel.Constants;
using TimeProvider = ElvaRo.SharedKernel.Constants.TimeProvider;
using Serilog;
using Serilog.Configuration;
using Serilog.Events;
using Serilog.Sinks.File;
using Serilog.Sinks.SystemConsole.Themes;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceLogExtensions
{
    // https://stackoverflow.com/questions/78541783/nullableattribute-and-notnullifnotnull-dont-work-in-reflection-and-asinvokedwit 
    [return: NotNullIfNotNull(nameof(self))]
    public static IServiceCollection? AddProdComLog(this IServiceCollection? self, 
        [DisallowNull]LogOptions logOptions)
    {
        // A null collection returns null before the options are checked, so a null options
        // argument throws only when there is a collection to register into.
        if (self is null)
        {
            return null;
        }

        ArgumentNullException.ThrowIfNull(logOptions, nameof(logOptions));


        LogEventLevel logLevel = GetLogEventLevel(logOptions.Severity);

        // Filenames
        string startupDateTime = TimeProvider.StartupDateTimeText;
        // Constructing FileInfo only composes the path, and these paths are built even when file
        // logging is off.
        FileInfo prodComFile = new(Path.Combine(logOptions.File.Directory.FullName, $"ProdComInfo_{startupDateTime}.log"));
        FileInfo akkaFile = new(Path.Combine(logOptions.File.Directory.FullName, $"ProdComAkka_{startupDateTime}.log"));
        FileInfo headerFile = new(Path.Combine(logOptions.File.Directory.FullName, $"Header_{startupDateTime}.log"));

        // Output Templates
        const string prodComOutputTemplate = "[{Timestamp:yyyy-MM-ddTHH:mm:ss.fffffffzzz}]\t[{Level:u5}]\t{SourceContext:l}\t{Message:lj}{NewLine}{Exception}";
        // The akka template prints an ActorPath property where the prodCom template prints
        // SourceContext, so that column stays empty unless the event or log context supplies
        // ActorPath.
        const string akkaOutputTemplate = "[{Timestamp:yyyy-MM-ddTHH:mm:ss.fffffffzzz}]\t[{Level:u5}]\t{ActorPath:l}\t{Message:lj}{NewLine}{Exception}";
        // Header lines carry only the message, with no timestamp or level, and :l renders string
        // values without quotes.
        const string headerOutputTemplate = "{Message:l}{NewLine}";

        // Each logger gets its own configuration because a LoggerConfiguration can create only one
        // logger, and sinks added to one must not reach the others.
        var prodComLogger = new LoggerConfiguration()
                            .MinimumLevel.Is(logLevel)
                            .Enrich.FromLogContext();

        var akkaLogger = new LoggerConfiguration()
                         .MinimumLevel.Is(logLevel)
                         .Enrich.FromLogContext();


        var headerLogger = new LoggerConfiguration()
                            .MinimumLevel.Is(logLevel)
                            .Enrich.FromLogContext();

        if(logOptions.File.IsEnabled)
        {
            prodComLogger = prodComLogger.ProdComWriteTo(outputTemplate: prodComOutputTemplate,
                                                         filePath: prodComFile.FullName,
                                                         restrictedToMinimumLevel: logLevel,
                                                         logOptions: logOptions);
            if (logOptions.Console.IsEnabled)
            {
                prodComLogger = prodComLogger.WriteTo.Console(outputTemplate: prodComOutputTemplate, restrictedToMinimumLevel: logLevel);
            }

            var logger = prodComLogger.CreateLogger();
            self.AddKeyedSingleton<ILogger>("prodCom", logger);


            // The header logger writes only to its file and never gets a console sink.
            headerLogger = headerLogger.ProdComWriteTo(outputTemplate: headerOutputTemplate,
                                                filePath: headerFile.FullName,
                                                restrictedToMinimumLevel: logLevel,
                                                logOptions: logOptions);

            var headerLoggerInstance = headerLogger.CreateLogger();
            self.AddKeyedSingleton<ILogger>("header", headerLoggerInstance);


        }
        else if (logOptions.Console.IsEnabled)
        {
            // With only the console enabled, prodCom goes to the console and header is registered
            // with no sink, so its events are discarded.
            self.AddKeyedSingleton<ILogger>("prodCom", prodComLogger.WriteTo.Console(outputTemplate: prodComOutputTemplate, restrictedToMinimumLevel: logLevel).CreateLogger());
            self.AddKeyedSingleton<ILogger>("header", headerLogger.CreateLogger());
        }

        // When neither output is enabled, no prodCom or header key is registered. The akka logger
        // needs both file logging and EnableAkka, and its console sink is added only in that case.
        if (logOptions.File.IsEnabled && logOptions.File.EnableAkka)
        {

            akkaLogger = akkaLogger.ProdComWriteTo(outputTemplate: akkaOutputTemplate, filePath: akkaFile.FullName,
                                                         restrictedToMinimumLevel: logLevel, logOptions: logOptions);
            if (logOptions.Console.IsEnabled)
            {
                akkaLogger = akkaLogger.WriteTo.Console(outputTemplate: akkaOutputTemplate, restrictedToMinimumLevel: logLevel);
            }

            var logger = akkaLogger.CreateLogger();
            self.AddKeyedSingleton<ILogger>("akka", logger);
        }

        return self;
    }

    /// <summary>
    /// Info becomes Information, and any other value, including undefined ones, falls back to
    /// Debug.
    /// </summary>
    private static LogEventLevel GetLogEventLevel(LogSeverity logSeverity) => logSeverity switch
    {
        LogSeverity.Error => LogEventLevel.Error,
        LogSeverity.Warning => LogEventLevel.Warning,
        LogSeverity.Info => LogEventLevel.Information,
        LogSeverity.Debug => LogEventLevel.Debug,
        _ => LogEventLevel.Debug
    };
}
