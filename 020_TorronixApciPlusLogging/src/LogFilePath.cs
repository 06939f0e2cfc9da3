/*
 * Keeps a process-wide default log file path and builds unique, time-stamped file names. It is
 * used when a configuration asks for a new file at each flush.
 */
namespace Torronix.ApciPlus.Logging;

internal static class LogFilePath
{
  private static string? logFilePath;
  internal static void SetLogFilePath(string logFileFullPath)
  {
    logFilePath = logFileFullPath;
  }

  public static readonly string DefaultIdentifier = "ApciPlusLog";

  public static string DefaultPath
  {
    get
    {
      // A missing or blank path falls back to ApciPlusLog.log in the user's temp folder, and that
      // value is kept.
      if (String.IsNullOrWhiteSpace(logFilePath))
      {
        logFilePath = Path.Combine(Path.GetTempPath(), DefaultIdentifier + ".log");
      }
      return logFilePath;
    }
  }

  private static string GetNowString()
  {
    // Underscores replace colons in the time, so the string is valid in file names.
    return DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss.fff");
  }

  public static string GenerateLocalLogFilePath(string defaultFilePath, string reason = "")
  {
    string? directory = Path.GetDirectoryName(defaultFilePath) ?? "";
    string file = Path.GetFileNameWithoutExtension(defaultFilePath);
    string originalExtension = Path.GetExtension(defaultFilePath);
    string extension = string.IsNullOrWhiteSpace(originalExtension) ? ".log" : originalExtension;
    string now = GetNowString();
    string reasonText = String.IsNullOrWhiteSpace(reason) ? String.Empty : $"(" + reason + ")";
    // For example, "logs/trace.txt" with reason "Error" becomes "logs/trace
    // <now>(<guid>)(Error).txt". Without an extension, ".log" is used. The GUID keeps names
    // distinct within the same millisecond.
    return Path.Combine(directory, $"{file} {now}({Guid.NewGuid().ToString()}){reasonText}{extension}");
  }
}
