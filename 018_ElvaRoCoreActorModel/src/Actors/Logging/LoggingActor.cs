using System.Runtime.CompilerServices;
using Akka.Actor;
using Akka.DependencyInjection;
using Akka.Dispatch;
using Akka.Event;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Core.Enrichers;
using ILogger = Serilog.ILogger;

namespace ElvaRo.Core.ActorModel.Actors.Logging;

/// <summary>
/// Akka.NET loggers must declare the logger message-queue semantics to be accepted as loggers.
/// </summary>
internal class LoggingActor : ReceiveActor, IRequiresMessageQueue<ILoggerMessageQueueSemantics>
{
    private ILogger? baseLogger;
    private bool resolutionFailed;

    public LoggingActor()
    {
        Receive<Error>(Handle);
        Receive<Warning>(Handle);
        Receive<Info>(Handle);
        Receive<Debug>(Handle);
        // Akka waits for LoggerInitialized when it starts a logger, so this reply is needed even
        // before the Serilog logger is resolved.
        Receive<InitializeLogger>(_ => Sender.Tell(new LoggerInitialized()));
    }

    // Added exception handling to all methods of this class, because when the
    // service provider gets disposed during shutting down the application
    // the underlying logger might try to log the last messages already.

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static string GetFormat(object message)
        => message is LogMessage lm ? lm.Format : "{Message:l}";

    /// <summary>
    /// Enrichers are applied as context in GetLogger. Leaving them out keeps the remaining args
    /// aligned with the format placeholders.
    /// </summary>
    private static object[] GetArgs(object message)
    {
        // For akka-internal infrastructure messages (e.g. logger Subscribe/Unsubscribe handshake),
        // treat the message itself as a positional argument matching the generic format above.
        return message is LogMessage lm
            ? lm.Parameters().Where(a => a is not PropertyEnricher).ToArray()
            : [message];
    }

    private ILogger? ResolveBaseLogger()
    {
        if (baseLogger is not null)
        {
            return baseLogger;
        }

        // Once the provider was seen disposed, this stays latched, and every later event is
        // dropped without another resolve attempt.
        if (resolutionFailed)
        {
            return null;
        }

        try
        {
            // The cast assumes Akka.DependencyInjection was set up with a service provider. Any
            // other resolver throws here, and that is not caught.
            ServiceProviderDependencyResolver? resolver = (ServiceProviderDependencyResolver)DependencyResolver
                .For(Context.System)
                .Resolver;

            // The result is cached in baseLogger, so the keyed lookup runs at most once while it
            // succeeds. The "akka" logger is registered only when the actor log is enabled
            // (FileLogOptions.EnableAkka); without it the event is dropped.
            baseLogger = resolver.ServiceProvider.GetKeyedService<ILogger>("akka");
            return baseLogger;
        }
        catch (ObjectDisposedException)
        {
            // Service provider was disposed while the actor/logger was still in flight.
            // Drop the event silently – the app is shutting down.
            resolutionFailed = true;
            return null;
        }
    }

    private ILogger? GetLogger(LogEvent logEvent)
    {
        ILogger? logger = ResolveBaseLogger();
        if (logger is null)
        {
            return null;
        }

        ILogger? result = logger
            .ForContext("SourceContext", logEvent.LogClass.FullName)
            .ForContext("ActorPath", Context.Sender.Path)
            .ForContext("Timestamp", logEvent.Timestamp)
            .ForContext("LogSource", logEvent.LogSource)
            .ForContext("Thread", logEvent.Thread.ManagedThreadId);

        if (logEvent.Message is LogMessage logMessage)
        {
            List<ILogEventEnricher>? enrichers = logMessage
                .Parameters()
                .OfType<ILogEventEnricher>()
                .ToList();

            if (enrichers.Count > 0)
            {
                result = result.ForContext(enrichers);
            }
        }

        return result;
    }

    private void Handle(Error logEvent)
    {
        try
        {
            ILogger? logger = GetLogger(logEvent);
            // A null logger means the provider is gone, and the event is dropped.
            logger?.Error(logEvent.Cause, GetFormat(logEvent.Message), GetArgs(logEvent.Message));
        }
        catch (ObjectDisposedException)
        {
            // the app is shutting down, drop the event silently
        }
    }

    private void Handle(Warning logEvent)
    {
        try
        {
            ILogger? logger = GetLogger(logEvent);
            logger?.Warning(logEvent.Cause, GetFormat(logEvent.Message), GetArgs(logEvent.Message));
        }
        catch (ObjectDisposedException)
        {
            // the app is shutting down, drop the event silently
        }
    }

    private void Handle(Info logEvent)
    {
        try
        {
            ILogger? logger = GetLogger(logEvent);
            logger?.Information(logEvent.Cause, GetFormat(logEvent.Message), GetArgs(logEvent.Message));
        }
        catch (ObjectDisposedException)
        {
            // the app is shutting down, drop the event silently
        }
    }

    private void Handle(Debug logEvent)
    {
        try
        {
            ILogger? logger = GetLogger(logEvent);
            logger?.Debug(logEvent.Cause, GetFormat(logEvent.Message), GetArgs(logEvent.Message));
        }
        catch (ObjectDisposedException)
        {
            // the app is shutting down, drop the event silently
        }
    }
}
