/*
 * Pairs a private buffered logger with a public ILogger-based logger so one object can write to
 * both.
 */
namespace Torronix.ApciPlus.Logging;

internal class DoubleLog
{
  public DoubleLog(Type privateType)
  {
    Private = new PrivateLog(privateType);
    // Every type-based instance shares the fixed public logger name, while the private side is
    // keyed by the type.
    Public = new PublicLog(PublicLoggerName);
  }

  public DoubleLog(string name)
  {
    Private = new PrivateLog(name);
    Public = new PublicLog(name);
  }

  private const string PublicLoggerName = "APCI+";

  public PrivateLog Private { get; }
  public PublicLog Public { get; }
}
