/*
 * Exposes a single process-wide switch for writing the shared in-memory trace buffer to a file or
 * a caller's stream. ModuleLog forwards each call to the one LegacyInternalLog from LogBroker, so
 * the buffer size, configuration and first-flush state are shared by every caller. EnableFlush
 * stores a configuration, and flushing is then possible. Flush, FlushAsync and error-triggered
 * flushes do nothing while no configuration is set, so events stay buffered. The configuration
 * classes carry the level filter and either file-naming choices or a target stream.
 */
using Microsoft.Extensions.Logging;
using StackTrace = System.Diagnostics.StackTrace;

namespace Torronix.ApciPlus.Logging;

public class ModuleLog
{
  /// <summary>
  /// The Lazy is read as soon as the type initializes, so building Instance also triggers
  /// LogBroker's static setup through the constructor.
  /// </summary>
  private static readonly Lazy<ModuleLog> LazyInstance = new(() => new ModuleLog());
  public static ModuleLog Instance = LazyInstance.Value;
  private readonly LegacyInternalLog _legacyInternalLog;

  /// <summary>
  /// Read by LogBroker for each new internal logger to choose between the shared buffered logger
  /// and a standalone InternalLog.
  /// </summary>
  public bool UseLegacyLogger { get; set; } = true;

  internal ModuleLog()
  {
    // LogBroker creates exactly one repository, so every ModuleLog call acts on that same buffer.
    _legacyInternalLog = LogBroker.GetInternalApciPlusLog();
    AutoFlushOnError = true;
    TruncateTransferDataRequests = true;
  }

  internal string LastCreatedFilePath => _legacyInternalLog.lastCreatedFilePath;

  internal void Reset()
  {
    _legacyInternalLog.Reset();
    AutoFlushOnError = true;
  }

  public void EnableFlush()
  {
    // The file overloads without a size put the buffer capacity back to the default, dropping the
    // oldest events if it shrinks.
    _legacyInternalLog.Size = LegacyInternalLog.DefaultSize;
    Enable(new ModuleLogFileConfiguration());
  }

  public void EnableFlush(ModuleLogFileConfiguration configuration)
  {
    _legacyInternalLog.Size = LegacyInternalLog.DefaultSize;
    Enable(configuration);
  }

  public void EnableFlush(ModuleLogFileConfiguration configuration, uint maximumEventsInBuffer)
  {
    _legacyInternalLog.Size = maximumEventsInBuffer;
    Enable(configuration);
  }

  public void EnableFlush(ModuleLogFileConfiguration configuration, bool appendOnNextFlush)
  {
    // Forcing IsFirstFlush makes the next file flush truncate the file and write a fresh header.
    // Passing true leaves the current first-flush state as it is.
    if (appendOnNextFlush == false)
    {
      _legacyInternalLog.IsFirstFlush = true;
    }
    _legacyInternalLog.Size = LegacyInternalLog.DefaultSize;
    Enable(configuration);
  }

  public void EnableFlush(ModuleLogFileConfiguration configuration, uint maximumEventsInBuffer, bool appendOnNextFlush)
  {
    if (appendOnNextFlush == false)
    {
      _legacyInternalLog.IsFirstFlush = true;
    }
    _legacyInternalLog.Size = maximumEventsInBuffer;
    Enable(configuration);
  }

  public uint MaximumEventsInBuffer => _legacyInternalLog.Size;

  /// <summary>
  /// Unlike the file overload without a size, this keeps the current buffer capacity.
  /// </summary>
  public void EnableFlush(ModuleLogStreamConfiguration configuration)
  {
    Enable(configuration);
  }

  public void EnableFlush(ModuleLogStreamConfiguration configuration, uint maximumEventsInBuffer)
  {
    _legacyInternalLog.Size = maximumEventsInBuffer;
    Enable(configuration);
  }

  public void DisableFlush()
  {
    // A null configuration makes IsFlushEnabled false. The configuration setter also disposes any
    // stream writer it created.
    Enable(null);
  }

  public bool IsFlushEnabled => Configuration != null;

  public bool AutoFlushOnError { get; set; }

  public bool TruncateTransferDataRequests { get; set; }

  public void Flush()
  {
    Flush(FlushReason.Manual);
  }

  public async Task FlushAsync()
  {
    await FlushAsync(FlushReason.Manual);
  }

  public bool WaitForBackgroundFlushes(int timeoutMs)
  {
    return _legacyInternalLog.WaitForBackgroundFlush(timeoutMs);
  }

  /// <summary>
  /// When flushing is disabled, nothing is taken from the buffer, so the events are still there for
  /// a later flush.
  /// </summary>
  internal void Flush(FlushReason reason)
  {
    if (IsFlushEnabled == true)
    {
      FlushInternalLog(reason);
    }
  }

  internal async Task FlushAsync(FlushReason reason)
  {
    if (IsFlushEnabled == true)
    {
      await FlushInternalLogAsync(reason);
    }
  }

  public ModuleLogConfiguration? Configuration => _legacyInternalLog.Configuration;

  internal void ErrorLogged()
  {
    if (AutoFlushOnError == true)
    {
      // The task is discarded so the logging caller is never delayed. The caller also never
      // observes whether the flush succeeded.
      _ = FlushAsync(FlushReason.Error);
    }
  }

  /// <summary>
  /// Always replaces the configuration on the shared log, which first waits for running flushes and
  /// releases any stream writer.
  /// </summary>
  private void Enable(ModuleLogConfiguration? configuration)
  {
    _legacyInternalLog.Configuration = configuration;
  }

  private void FlushInternalLog(FlushReason reason)
  {
    _legacyInternalLog.Flush(reason);
  }

  private async Task FlushInternalLogAsync(FlushReason reason)
  {
    await _legacyInternalLog.FlushAsync(reason);
  }
}

public abstract class ModuleLogConfiguration
{
  /// <summary>
  /// Copied into the shared log's level filter when the configuration is applied.
  /// </summary>
  public LogLevel LogLevel { get; set; } = LogLevel.Debug;
}

public class ModuleLogFileConfiguration : ModuleLogConfiguration
{
  public static string DefaultFileName => LogFilePath.DefaultPath;

  /// <summary>
  /// Writes to DefaultFileName and truncates it on the first flush, because appendToFile is false.
  /// </summary>
  public ModuleLogFileConfiguration() : this(false)
  { }

  public ModuleLogFileConfiguration(bool appendToFile) : this(DefaultFileName, appendToFile)
  { }

  public ModuleLogFileConfiguration(string fileName, bool appendToFile)
  {
    FileName = fileName;
    AppendToFileAtStartup = appendToFile;
    CreateNewFileAtFlush = false;
    AutomaticFlushWhenMemoryFull = false;
  }

  /// <summary>
  /// AppendToFileAtStartup is false here, so a file created at flush or the first-flush truncation
  /// rule decides the file mode.
  /// </summary>
  public ModuleLogFileConfiguration(string fileName, bool createNewFileAtFlush, bool automaticFlushWhenMemoryFull)
  {
    FileName = fileName;
    AppendToFileAtStartup = false;
    CreateNewFileAtFlush = createNewFileAtFlush;
    AutomaticFlushWhenMemoryFull = automaticFlushWhenMemoryFull;
  }

  public string FileName { get; private set; }
  public bool AppendToFileAtStartup { get; private set; }
  public bool CreateNewFileAtFlush { get; private set; }
  public bool AutomaticFlushWhenMemoryFull { get; private set; }
}

public class ModuleLogStreamConfiguration : ModuleLogConfiguration
{
  /// <summary>
  /// The stream is wrapped in a writer when the configuration is applied, and is closed when that
  /// writer is disposed on the next configuration change.
  /// </summary>
  public ModuleLogStreamConfiguration(Stream stream)
  {
    Stream = stream;
  }

  public Stream Stream { get; private set; }
}
