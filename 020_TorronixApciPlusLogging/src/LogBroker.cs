/*
 * Creates and looks up the single named internal log repository and hands out loggers for it. It
 * records a reference tick count in its static constructor. Depending on
 * ModuleLog.Instance.UseLegacyLogger, internal loggers come either from the shared buffered
 * repository or as standalone InternalLog instances using that reference time. Application loggers
 * are wrapped PublicLog instances from the static logger factory.
 */
namespace Torronix.ApciPlus.Logging;

internal static class LogBroker
{
  private static readonly List<LegacyInternalLog> Repositories;

  internal const string PrivateApciPlusLogName = "InternalApciPlus";

  // General
  internal const string Tea2PlusCommunicationLoggerName = "15765-2";
  /// <summary>
  /// The trailing spaces are part of the name, so lookups by this name must include them.
  /// </summary>
  internal const string Tea2PlusUudtCommunicationLoggerName = "UUDT   ";
  internal const string Tea2PlusCanCommunicationLoggerName = "CAN    ";
  internal const string Tea2CommunicationLoggerName = "J1587";
  internal const string DoipCommunicationLoggerName = "13400-2";
  internal const string ApiLoggerName = "API";

  // SWDL
  internal const string SwdlStatisticsLoggerName = "SWDL";

  /// <summary>
  /// Initializes the <see cref="LogBroker"/> class.
  /// </summary>
  static LogBroker()
  {
    // Captured once, so every standalone InternalLog measures from the same start point.
    ReferenceTime = Environment.TickCount;
    Repositories = [];
    // Only this repository exists, so lookups by PrivateApciPlusLogName succeed and any other name
    // throws.
    CreateInternalApciPlusLog();
  }

  internal static IPublicLoggerWrapper GetApplicationLogger(string name)
  {
    return new PublicLog(StaticLoggerFactory.Instance.GetStaticLogger(name));
  }

  internal static LegacyInternalLog GetInternalApciPlusLog()
  {
    return GetInternalLog(PrivateApciPlusLogName);
  }

  internal static IInternalLog GetInternalApciPlusLogger(Type type)
  {
    // Reads ModuleLog.Instance, so the switch applies only to loggers requested after it is set.
    return ModuleLog.Instance.UseLegacyLogger ? GetInternalLogger(PrivateApciPlusLogName, type) : new InternalLog(type, ReferenceTime);
  }

  internal static IInternalLog GetInternalApciPlusLogger(string name)
  {
    return ModuleLog.Instance.UseLegacyLogger ? GetInternalLogger(PrivateApciPlusLogName, name) : new InternalLog(name, ReferenceTime);
  }

  static private LegacyInternalLog GetInternalLog(string repositoryName)
  {
    foreach (LegacyInternalLog log in Repositories)
    {
      if (log.Name == repositoryName)
      {
        return log;
      }
    }
    // Reached only for a name that no repository has.
    throw new ArgumentException("Log repository \"" + repositoryName + "\" does not exist.");
  }

  static private IInternalLog GetInternalLogger(string repositoryName, Type type)
  {
    foreach (LegacyInternalLog logRepository in Repositories)
    {
      if (logRepository.Name == repositoryName)
      {
        return logRepository.GetLogger(type);
      }
    }
    throw new ArgumentException("Logger repository \"" + repositoryName + "\" does not exist.");
  }

  static private IInternalLog GetInternalLogger(string repositoryName, string name)
  {
    foreach (LegacyInternalLog logRepository in Repositories)
    {
      if (logRepository.Name == repositoryName)
      {
        return logRepository.GetLogger(repositoryName, name);
      }
    }
    throw new ArgumentException("Logger repository \"" + repositoryName + "\" does not exist.");
  }

  private static void CreateInternalApciPlusLog()
  {
    LegacyInternalLog log = new(PrivateApciPlusLogName);
    Repositories.Add(log);
  }

  private static readonly int ReferenceTime;
}
