/*
 * Adapts a Microsoft.Extensions.Logging ILogger to the wrapper interface. Each level method
 * forwards the message as a template together with its arguments.
 */
using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.Logging;

internal class PublicLog(ILogger logger) : IPublicLoggerWrapper
{
  /// <summary>
  /// Both convenience constructors take their logger from the static factory, so they see whichever
  /// factory is current at construction.
  /// </summary>
  public PublicLog(string name) : this(StaticLoggerFactory.Instance.GetStaticLogger(name))
  { }

  public PublicLog(Type type) : this(StaticLoggerFactory.Instance.GetStaticLogger(type))
  { }

  public void Fatal(string message, params object[] args)
  {
    // Fatal maps to Critical, the highest ILogger level.
    logger.LogCritical(message, args);
  }

  public void Error(string message, params object[] args)
  {
    logger.LogError(message, args);
  }

  public void Warn(string message, params object[] args)
  {
    logger.LogWarning(message, args);
  }

  public void Info(string message, params object[] args)
  {
    logger.LogInformation(message, args);
  }

  public void Debug(string message, params object[] args)
  {
    logger.LogDebug(message, args);
  }

  public bool IsDebugEnabled => logger.IsEnabled(LogLevel.Debug);

  public IDisposable BeginScope<TState>(TState state)
  {
    return logger.BeginScope(state);
  }

  public void Trace(string format, params object[] args)
  {
    // Only Trace checks the level first. The other methods rely on the ILogger's own filtering.
    if (logger.IsEnabled(LogLevel.Trace))
    {
      logger.LogTrace(format, args);
    }
  }
}
