/*
 * Holds one shared ILoggerFactory and creates named or typed loggers from it. Initialize swaps in
 * the module's factory.
 */
using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.Logging;

internal class StaticModuleLoggerFactory
{
  private static readonly Lazy<StaticModuleLoggerFactory> LazyInstance = new(() => new StaticModuleLoggerFactory());

  public static StaticModuleLoggerFactory Instance = LazyInstance.Value;

  /// <summary>
  /// A plain LoggerFactory with no providers, so loggers created before Initialize write nowhere.
  /// </summary>
  private ILoggerFactory LoggerFactory { get; set; } = new LoggerFactory();

  public void Initialize(ModuleLoggerFactory loggerFactory)
  {
    // Loggers created earlier stay bound to the previous factory. Only later calls use this one.
    LoggerFactory = loggerFactory;
  }

  public ILogger GetStaticLogger<T>()
  {
    return LoggerFactory.CreateLogger<T>();
  }

  public ILogger GetStaticLogger(Type type)
  {
    return LoggerFactory.CreateLogger(type);
  }

  public ILogger GetStaticLogger(string name)
  {
    return LoggerFactory.CreateLogger(name);
  }
}
