/*
 * Holds one buffered entry: the logger name, the message and a timestamp whose unit depends on the
 * constructor used. DateTime ticks or a value supplied by the caller.
 */
namespace Torronix.ApciPlus.Logging;

internal class ApciPlusLoggingEvent
{
  public ApciPlusLoggingEvent(string loggerName, PrivateLog.ContextMessage message)
  {
    LoggerName = loggerName;
    MessageObject = message;
    // DateTime ticks are 100 ns units, which differ from the millisecond or stopwatch values
    // LegacyInternalLog passes to the other constructor.
    TimeStamp = DateTime.Now.Ticks;
  }

  public ApciPlusLoggingEvent(string loggerName, PrivateLog.ContextMessage message, long timeStamp)
  {
    LoggerName = loggerName;
    MessageObject = message;
    TimeStamp = timeStamp;
  }

  public string LoggerName { get; }
  public long TimeStamp { get; }
  public PrivateLog.ContextMessage MessageObject { get; }
}
