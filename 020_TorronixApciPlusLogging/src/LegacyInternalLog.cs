/*
 * Keeps recent trace events in a bounded, lock-protected linked list and writes them out on
 * request. Loggers obtained from GetLogger filter by level and append through AddLoggedEvent. A
 * full buffer either drops its oldest event or, for file configurations that ask for it, starts a
 * background flush. A flush first moves the events out under sync. It then writes them as Latin-1
 * text to a file or the configured stream under flushLock. flushCounter and the two events let
 * Dispose and reconfiguration wait until every started flush has finished.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using Torronix.ApciPlus.Utilities;
using Stopwatch = Torronix.ApciPlus.Utilities.Stopwatch;

namespace Torronix.ApciPlus.Logging;

internal class LegacyInternalLog : IDisposable
{
  /// <summary>
  /// Capacity in events, not bytes.
  /// </summary>
  internal const int DefaultSize = 1000000;
  private readonly Lock sync = new();

  /// <summary>
  /// Oldest event first, so RemoveFirst drops the oldest and the header's base time comes from
  /// First.
  /// </summary>
  private readonly LinkedList<ApciPlusLoggingEvent> events;

  /// <summary>
  /// Keyed by logger name, so repeated requests for the same name return the same instance.
  /// </summary>
  private readonly SortedList<string, ApciPlusPrivateLog> loggers;
  private LogLevel LogLevel = LogLevel.Debug;
  private uint size;
  private long firstTime;

  private ModuleLogConfiguration? configuration;
  private StreamWriter? streamWriter;
  /// <summary>
  /// True until a flush actually writes events, and the header and base time are written only then.
  /// </summary>
  internal bool IsFirstFlush { get; set; } = true;
  /// <summary>
  /// Counts flushes that are prepared but not yet finished. It is changed only under sync.
  /// </summary>
  private int flushCounter;
  internal string lastCreatedFilePath = "";
  private readonly Lock flushLock = new();

  /// <summary>
  /// flushDone starts signalled, so a wait with no flush in progress returns at once.
  /// </summary>
  private readonly ManualResetEvent flushStarted = new(false);
  private readonly ManualResetEvent flushDone = new(true);

  internal LegacyInternalLog(string name)
  {
    Name = name;
    size = DefaultSize;
    events = new LinkedList<ApciPlusLoggingEvent>();
    loggers = new SortedList<string, ApciPlusPrivateLog>();
    Initialize();
  }

  public bool PrecisionTiming { get; set; }

  public uint Size
  {
    get => size;
    set
    {
      // Shrinking the capacity below the current count removes the oldest events until the list
      // fits. For example, 10 events with a new size of 4 leaves the newest 4.
      if (Math.Abs(value) < events?.Count)
      {
        while (events.Count > value)
        {
          events.RemoveFirst();
        }
      }

      size = value;
    }
  }

  private void Initialize()
  {
    using (sync.EnterScope())
    {
      Enabled = true;
      LogLevel = LogLevel.Debug;
      PrecisionTiming = false;
      configuration = null;
      IsFirstFlush = true;
      events.Clear();
      loggers.Clear();
    }
  }

  /// <summary>
  /// Waits for flushes, releases the writer, then clears configuration, buffer and loggers
  /// directly, not through the Configuration setter.
  /// </summary>
  internal void Reset()
  {
    Dispose(true);
    Initialize();
    size = DefaultSize;
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing)
  {
    if (disposing)
    {
      // int.MaxValue waits with no practical limit, so any running write ends before the writer is
      // closed.
      WaitForBackgroundFlush(int.MaxValue);

      streamWriter?.Dispose();
      streamWriter = null;
    }
  }

  public bool WaitForBackgroundFlush(int timeoutMs)
  {
    return flushDone.WaitOne(timeoutMs);
  }

  internal ModuleLogConfiguration? Configuration
  {
    set
    {
      // Disposes the old writer before a new one is created, so the old stream is released first.
      // This runs outside the lock: Dispose waits for running flushes, which take the lock to
      // register that they are done.
      Dispose(true);
      using (sync.EnterScope())
      {
        configuration = value;
        if (configuration != null)
        {
          // A null configuration keeps the previous level filter.
          LogLevel = configuration.LogLevel;
        }
        if (value is ModuleLogStreamConfiguration streamConfiguration)
        {
          // Stream output reuses one writer across flushes. File output opens a new writer on each
          // flush.
          streamWriter = new StreamWriter(streamConfiguration.Stream, Encoding);
        }
      }
    }
    get => configuration;
  }

  /// <summary>
  /// The events are taken out and the counter raised before writing. Each DoFlush branch ends in
  /// RegisterFlushDone, which keeps the counter balanced.
  /// </summary>
  internal void Flush(FlushReason reason)
  {
    LinkedList<ApciPlusLoggingEvent> eventsToFlush = PrepareFlush();
    DoFlush(reason, eventsToFlush);
  }

  internal async Task FlushAsync(FlushReason reason)
  {
    LinkedList<ApciPlusLoggingEvent> eventsToFlush = PrepareFlush();
    // The buffer is emptied on the caller's thread, so events logged after this call go into the
    // next flush.
    await Task.Run(() => DoFlush(reason, eventsToFlush));
  }

  private LinkedList<ApciPlusLoggingEvent> PrepareFlush()
  {
    using (sync.EnterScope())
    {
      // A copy is handed out and the live list is emptied, so writing can happen outside sync
      // while logging continues.
      LinkedList<ApciPlusLoggingEvent> eventsToFlush = GetEventsAndClear();
      flushCounter++;
      flushStarted.Set();
      flushDone.Reset();
      return eventsToFlush;
    }
  }

  private LinkedList<ApciPlusLoggingEvent> GetEventsAndClear()
  {
    LinkedList<ApciPlusLoggingEvent> result = new(events);
    events.Clear();
    return result;
  }

  private void DoFlush(FlushReason reason,
                       LinkedList<ApciPlusLoggingEvent> eventsToFlush)
  {
    // With no configuration, or a stream configuration without a writer, nothing is written, but
    // the flush must still be registered as done or waiters would block.
    if (Configuration is ModuleLogFileConfiguration fileConfiguration)
    {
      Flush(fileConfiguration, reason, eventsToFlush);
    }
    else if (Configuration is ModuleLogStreamConfiguration && streamWriter != null)
    {
      Flush(streamWriter, eventsToFlush);
    }
    else
    {
      RegisterFlushDone();
    }
  }

  private void Flush(ModuleLogFileConfiguration fileConfiguration,
                     FlushReason reason,
                     LinkedList<ApciPlusLoggingEvent> eventsToFlush)
  {
    try
    {
      using (flushLock.EnterScope())
      {
        // The order decides the mode. A new generated file wins, then permanent append, then
        // truncate on the first flush, and append after that. An empty first flush truncates but
        // leaves IsFirstFlush true.
        if (fileConfiguration.CreateNewFileAtFlush == true)
        {
          lastCreatedFilePath = LogFilePath.GenerateLocalLogFilePath(fileConfiguration.FileName, reason.ToString());
          FlushNew(lastCreatedFilePath, eventsToFlush);
        }
        else if (fileConfiguration.AppendToFileAtStartup == true)
        {
          FlushAppend(fileConfiguration.FileName, eventsToFlush);
        }
        else if (IsFirstFlush == true)
        {
          FlushNew(fileConfiguration.FileName, eventsToFlush);
        }
        else
        {
          FlushAppend(fileConfiguration.FileName, eventsToFlush);
        }
      }
    }
    finally
    {
      RegisterFlushDone();
    }
  }

  /// <summary>
  /// Only the last of several overlapping flushes signals flushDone, so waiters resume once none
  /// are left running.
  /// </summary>
  private void RegisterFlushDone()
  {
    using (sync.EnterScope())
    {
      if (--flushCounter == 0)
      {
        flushStarted.Reset();
        flushDone.Set();
      }
    }
  }

  private void FlushAppend(string fileName,
                           LinkedList<ApciPlusLoggingEvent> eventsToFlush)
  {
    Flush(fileName, FileMode.Append, eventsToFlush);
  }

  private void FlushNew(string fileName,
                        LinkedList<ApciPlusLoggingEvent> eventsToFlush)
  {
    Flush(fileName, FileMode.Create, eventsToFlush);
  }

  /// <summary>
  /// Missing directories are created. FileShare.Read lets others read the file while it is being
  /// written.
  /// </summary>
  private void Flush(string filePath, FileMode fileMode, LinkedList<ApciPlusLoggingEvent> eventsToFlush)
  {
    string? directory = Path.GetDirectoryName(filePath);
    if (!string.IsNullOrEmpty(directory))
    {
      Directory.CreateDirectory(directory);
    }
    using FileStream stream = new(filePath, fileMode, FileAccess.Write, FileShare.Read);
    WriteToStream(stream, eventsToFlush);
  }

  private void Flush(TextWriter writer,
                     LinkedList<ApciPlusLoggingEvent> eventsToFlush)
  {
    try
    {
      using (flushLock.EnterScope())
      {
        Write(writer, eventsToFlush);
      }
    }
    finally
    {
      RegisterFlushDone();
    }
  }

  /// <summary>
  /// Latin-1 maps each character to one byte, and characters outside it cannot be written as
  /// themselves.
  /// </summary>
  internal Encoding Encoding => Encoding.Latin1;

  private void Write(TextWriter writer,
                     LinkedList<ApciPlusLoggingEvent> eventsToFlush)
  {
    // The header and base time are set only when there is something to write, so an empty flush
    // does not consume the first-flush state.
    if (IsFirstFlush == true && eventsToFlush.Count > 0)
    {
      IsFirstFlush = false;
      string header = Header((int)size, PrecisionTiming, TicksPerSecond);
      writer.WriteLine(header);
      firstTime = eventsToFlush.First!.Value.TimeStamp;
    }
    // Each line is formatted with the base time of the first written event and the current tick
    // rate.
    InternalLayout layout = new(firstTime, TicksPerSecond);
    foreach (ApciPlusLoggingEvent @event in eventsToFlush)
    {
      writer.WriteLine(layout.Format(@event));
    }
    writer.Flush();
  }

  public static string Header(int size, bool precisionTiming, long ticksPerSecond)
  {
    // Without precision timing the accuracy is reported as "~15 ms". Otherwise the unit is chosen
    // from the tick rate. For example, 10,000,000 ticks per second gives ns with a multiplier of
    // 1,000,000,000, and 1,000,000,000 / 10,000,000 = 100, so "100 ns".
    string Precision(out string unit)
    {
      unit = "ms";
      if (!precisionTiming)
      {
        return "~15";
      }
      long multiplier = 1000;
      if (ticksPerSecond > 1000)
      {
        unit = "µs";
        multiplier *= 1000;
      }
      if (ticksPerSecond > 1000000)
      {
        unit = "ns";
        multiplier *= 1000;
      }
      // Integer division truncates, so rates above the multiplier's scale report 0.
      return $"{multiplier / ticksPerSecond}";
    }
    string GetApciPlusVersion()
    {
      string version = "unknown";
      try
      {
        // Falls back to "unknown" if the assembly version cannot be read.
        version = (typeof(LegacyInternalLog).Assembly.GetName().Version)!.ToString();
      }
      catch
      {
        // ignored
      }
      return version;
    }

    long timeStampUnit = InternalLayout.GetTimestampUnit(out string unit);
    string precision = Precision(out string precisionUnit);
    return string.Format("===== PRIVATE LOGGING {0} APCI+ {1} (size = {2}, time stamp unit: {3} {4}, accuracy: {5} {6}) =====",
        DateTime.Now,
        GetApciPlusVersion(),
        size,
        timeStampUnit,
        unit,
        precision,
        precisionUnit);
  }

  private void WriteToStream(Stream stream, LinkedList<ApciPlusLoggingEvent> eventsToFlush)
  {
    // Disposing the writer also closes the file stream opened by the caller.
    using (StreamWriter streamWriter = new(stream, Encoding))
    {
      Write(streamWriter, eventsToFlush);
    }
  }

  public bool Enabled { get; set; }

  internal string Name { get; }

  /// <summary>
  /// Uses type.ToString() as the key, so it shares the dictionary with the name overload.
  /// </summary>
  internal IInternalLog GetLogger(Type type)
  {
    using (sync.EnterScope())
    {
      if (!loggers.TryGetValue(type.ToString(), out ApciPlusPrivateLog? logger))
      {
        logger = new ApciPlusPrivateLog(this, type.ToString());
        loggers.Add(type.ToString(), logger!);
      }
      return logger;
    }
  }

  /// <summary>
  /// The lookup uses only name, so repositoryName has no effect here.
  /// </summary>
  internal IInternalLog GetLogger(string repositoryName, string name)
  {
    using (sync.EnterScope())
    {
      if (!loggers.TryGetValue(name, out ApciPlusPrivateLog? logger))
      {
        logger = new ApciPlusPrivateLog(this, name);
        loggers.Add(name, logger!);
      }
      return logger;
    }
  }

  internal void RemoveLogger(string loggerName)
  {
    using (sync.EnterScope())
    {
      loggers.Remove(loggerName);
    }
  }

  internal void Clear()
  {
    using (sync.EnterScope())
    {
      events.Clear();
    }
  }

  private void AddLoggedEvent(ApciPlusPrivateLog log, PrivateLog.ContextMessage message)
  {
    // Checked before taking the lock, so disabling stops new events without waiting for other
    // loggers.
    if (!Enabled)
    {
      return;
    }
    using (sync.EnterScope())
    {
      if (events == null)
      {
        return;
      }
      // At capacity, an automatic flush empties the list so the new event starts a fresh buffer.
      // Otherwise the oldest event is dropped to make room.
      if (events.Count >= size)
      {
        if (configuration is ModuleLogFileConfiguration fileConf && fileConf.AutomaticFlushWhenMemoryFull)
        {
          LinkedList<ApciPlusLoggingEvent> eventsToFlush = PrepareFlush();
          // Runs in the background while this thread still holds sync. The flush's own
          // RegisterFlushDone takes sync later.
          Task.Run(() => Flush(fileConf, FlushReason.Auto, eventsToFlush));
        }
        else
        {
          events.RemoveFirst();
        }
      }
      // The event is stamped when it is stored, not when the caller created the message.
      events.AddLast(new ApciPlusLoggingEvent(log.Name, message, GetLogTime()));
    }
  }

  private long GetLogTime()
  {
    if (PrecisionTiming == true)
    {
      // The unit matches TicksPerSecond. Environment.TickCount is milliseconds, which agrees with
      // the 1000 returned below.
      return Stopwatch.AbsoluteTicks;
    }
    return Environment.TickCount;
  }

  private long TicksPerSecond
  {
    get
    {
      if (PrecisionTiming == true)
      {
        return Stopwatch.TicksPerSecond;
      }
      return 1000;
    }
  }

  /// <summary>
  /// Appends a snapshot under the lock without removing events from the buffer.
  /// </summary>
  public void GetEvents(List<ApciPlusLoggingEvent> events)
  {
    using (sync.EnterScope())
    {
      events.AddRange(this.events);
    }
  }

  /// <summary>
  /// Filters by the owning log's current level on every call, so a later configuration change
  /// affects existing loggers.
  /// </summary>
  internal class ApciPlusPrivateLog(LegacyInternalLog legacyInternalLog, string name) : IInternalLog
  {
    private readonly LegacyInternalLog log = legacyInternalLog;
    private LogLevel Level => log.LogLevel;
    public string Name { get; } = name;

    public void Debug(PrivateLog.ContextMessage contextMessage)
    {
      if (IsDebugEnabled)
      {
        log.AddLoggedEvent(this, contextMessage);
      }
    }

    public void Error(PrivateLog.ContextMessage contextMessage)
    {
      if (IsErrorEnabled)
      {
        log.AddLoggedEvent(this, contextMessage);
      }
    }

    public void Fatal(PrivateLog.ContextMessage contextMessage)
    {
      if (IsFatalEnabled)
      {
        log.AddLoggedEvent(this, contextMessage);
      }
    }

    public void Info(PrivateLog.ContextMessage contextMessage)
    {
      if (IsInfoEnabled)
      {
        log.AddLoggedEvent(this, contextMessage);
      }
    }

    public void Warn(PrivateLog.ContextMessage contextMessage)
    {
      if (IsWarnEnabled)
      {
        log.AddLoggedEvent(this, contextMessage);
      }
    }

    public void Trace(PrivateLog.ContextMessage contextMessage)
    {
      if (IsTraceEnabled)
      {
        log.AddLoggedEvent(this, contextMessage);
      }
    }

    /// <summary>
    /// Each check is true when the configured level is at or below the message level. For example,
    /// with Warning, Trace, Debug and Info are dropped, while Warn, Error and Fatal are stored.
    /// </summary>
    public bool IsTraceEnabled => Level <= LogLevel.Trace;
    public bool IsDebugEnabled => Level <= LogLevel.Debug;
    public bool IsInfoEnabled => Level <= LogLevel.Information;
    public bool IsWarnEnabled => Level <= LogLevel.Warning;
    public bool IsErrorEnabled => Level <= LogLevel.Error;
    public bool IsFatalEnabled => Level <= LogLevel.Critical;
  }
}
