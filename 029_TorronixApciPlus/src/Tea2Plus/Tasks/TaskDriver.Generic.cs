/*
 * Drives one ITask on the calling thread until it reaches a done state or cancellation is
 * requested. Execute registers WakeUp as the task's wake-up callback and then loops: it steps the
 * task while its state is Idle, and otherwise blocks on an auto-reset event for up to
 * WakeUpTimeout. After each pass, and once more at the end, progress goes to whichever sinks were
 * supplied: a plain progress delegate, a delegate with items, or a ProgressAdapter. Time spent
 * blocked is recorded in the task's TimeMonitor, using two points and two measurements that
 * AddMonitoring appends. If ManualMonitorSetup is set, those indices must instead be given through
 * SetupMonitoring before Execute runs.
 */
using System;
using System.Threading;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class TaskDriver<T>(ITask task, CancellationToken cancellationToken, ProgressAdapter<T>? progress = null) : IDisposable
{
    #region Constants

    /// <summary>
    /// Milliseconds that Sleep waits for the wake-up event before the loop re-reads the state; a
    /// wait that runs out is also counted as "full" idle time.
    /// </summary>
    private const int WakeUpTimeout = 100;
    /// <summary>
    /// With 0, the elapsed-time check in ReportIntermediateProgress passes whenever the clock has
    /// not gone backwards, so progress is reported on each loop pass.
    /// </summary>
    private const int ReportIntervalMs = 0;
    /// <summary>
    /// Shared prefix of the two idle measurement names, giving for example "Idle time (100 ms
    /// timeout), total".
    /// </summary>
    private static readonly string idlePrefix = $"{"Idle time ("}{WakeUpTimeout}{" ms timeout), "}";

    #endregion

    #region Logging objects

    private static readonly PrivateLog log = new(typeof(TaskDriver<T>));

    #endregion

    #region Private delegates

    /// <summary>
    /// Set only by the protected constructor; the primary constructor leaves both delegates null.
    /// </summary>
    private readonly Action<Progress>? progressDelegate;
    private readonly ProgressWithItemsDelegate? progressWithItemsDelegate;

    #endregion

    #region Private fields

    private readonly CancellationToken _cancellationToken = cancellationToken;
    private readonly ProgressAdapter<T>? progressAdapter = progress;

    /// <summary>
    /// Last progress sent to a sink; a progress equal to it without items is not sent again, so an
    /// initial 0 is only reported together with items.
    /// </summary>
    private Progress reportedProgress = new(0);

    /// <summary>
    /// Auto-reset: each Set releases one WaitOne, and a Set made while nobody waits makes the next
    /// wait return at once.
    /// </summary>
    private readonly AutoResetEvent wakeUp = new(false);

    /// <summary>
    /// Starts at the minimum DateTime, so the first interval check always passes.
    /// </summary>
    private DateTime reportTime = new(default);

    #endregion

    #region Constructors

    /// <summary>
    /// Variant for callers that use delegates instead of an adapter; it chains to the primary
    /// constructor with no adapter.
    /// </summary>
    protected TaskDriver(ITask task, CancellationToken cancellationToken,
        Action<Progress> progressDelegate, ProgressWithItemsDelegate progressWithItemsDelegate)
        : this(task, cancellationToken)
    {
        this.progressDelegate = progressDelegate;
        this.progressWithItemsDelegate = progressWithItemsDelegate;
    }

    #endregion

    #region Execution

    internal void Execute()
    {
        using (log.Method(nameof(Execute)))
        {
            // Must run before the loop, because Sleep uses the monitoring indices.
            InitMonitoring();
            // The task can call this to end a pending Sleep early once it is ready to be stepped
            // again.
            task.WakeUpFcn = WakeUp;

            // The state is read again after every pass; the loop ends only on a done state or on
            // cancellation.
            for (var state = task.State; !TaskBase.IsDone(state); state = task.State)
            {
                if (_cancellationToken.IsCancellationRequested)
                {
                    // Cancellation leaves the task in its current state, but the final progress
                    // report below still runs.
                    break;
                }

                // Only an Idle task is stepped; any other not-done state waits on the wake-up
                // event.
                if (task.State == TaskState.Idle)
                {
                    task.Execute();
                }
                else
                {
                    Sleep();
                }
                ReportIntermediateProgress();
            }

            // Full fence, so the reads in the final report are not reordered ahead of the loop's
            // last state read.
            Thread.MemoryBarrier();

            ReportFinalProgress();
        }
    }

    /// <summary>
    /// Does nothing when no sink exists; otherwise reports at most once per ReportIntervalMs and
    /// stamps the time of the report.
    /// </summary>
    private void ReportIntermediateProgress()
    {
        if (progressDelegate == null && progressWithItemsDelegate == null && progressAdapter == null)
        {
            return;
        }

        var now = DateTime.Now;
        if ((now - reportTime).TotalMilliseconds >= ReportIntervalMs)
        {
            ReportProgress();
            reportTime = now;
        }
    }

    /// <summary>
    /// Unlike the intermediate report, this ignores the interval, so the last progress is always
    /// offered to the sinks.
    /// </summary>
    private void ReportFinalProgress()
    {
        if (progressDelegate == null && progressWithItemsDelegate == null && progressAdapter == null)
        {
            return;
        }

        ReportProgress();
        reportTime = DateTime.Now;
    }

    /// <summary>
    /// Items are reported even when the progress value is unchanged; without items, only a changed
    /// progress is reported, and the plain delegate then takes precedence over the items delegate.
    /// </summary>
    private void ReportProgress()
    {
        var progress = task.GetProgress();
        object? data = null;

        // Popping consumes the task's items, so it happens only when some sink can receive them.
        if (progressWithItemsDelegate != null || progressAdapter != null)
        {
            data = task.PopProgressItems();
        }

        // The plain progress delegate is not called on this branch; only the item-aware sinks get
        // progress together with the data.
        if (data != null)
        {
            progressWithItemsDelegate?.Invoke(progress, data);
            progressAdapter?.Report((progress, data));
            reportedProgress = progress;
        }
        else if (!progress.Equals(reportedProgress))
        {
            if (progressDelegate != null)
            {
                progressDelegate(progress);
            }
            else if (progressWithItemsDelegate != null)
            {
                // Used only when no plain delegate exists, so an items-only caller still sees
                // progress changes, with null data.
                progressWithItemsDelegate(progress, null);
            }
            progressAdapter?.Report((progress, null));
            reportedProgress = progress;
        }
    }

    #endregion

    #region Idle monitoring

    /// <summary>
    /// Indices into the task's TimeMonitor: two clock points (start and end of a wait) and two
    /// measurements (total and full idle time).
    /// </summary>
    internal struct Monitoring
    {
        public int idleStart;
        public int idleEnd;
        public int idleTotal;
        public int idleFull;
    }

    /// <summary>
    /// When true, InitMonitoring keeps the indices given to SetupMonitoring instead of extending
    /// the task's monitor.
    /// </summary>
    public bool ManualMonitorSetup;
    private Monitoring monitoring;

    /// <summary>
    /// The new indices are the monitor's counts before extension. For example, with 3 points and 5
    /// measurements, idleStart is 3, idleEnd 4, idleTotal 5 and idleFull 6. A null monitor yields
    /// all zeros and leaves nothing extended.
    /// </summary>
    public static Monitoring AddMonitoring(TimeMonitor monitor)
    {
        Monitoring idle = default;
        if (monitor == null)
        {
            return idle;
        }

        string nameTotal = idlePrefix + "total";
        string nameFull = idlePrefix + "full";

        int start = monitor.NoOfPoints;
        idle.idleStart = start;
        idle.idleEnd = start + 1;

        int total = monitor.NoOfMeasurements;
        idle.idleTotal = total;
        idle.idleFull = total + 1;

        // The monitor is extended only after the indices are taken from the old counts, and the
        // names are set after that.
        monitor.Extend(noOfPoints: 2, noOfMeasurements: 2);

        monitor.SetName(idle.idleTotal, nameTotal, idle.idleStart, idle.idleEnd);
        monitor.SetName(idle.idleFull, nameFull, idle.idleStart, idle.idleEnd);

        return idle;
    }

    public void SetupMonitoring(Monitoring monitoring)
    {
        this.monitoring = monitoring;
    }

    private void InitMonitoring()
    {
        if (ManualMonitorSetup)
        {
            return;
        }

        monitoring = AddMonitoring(task.TimeMonitor);
    }

    /// <summary>
    /// Clocks both sides of the wait. Total idle time is added after every wait, and full idle time
    /// only when the wait timed out instead of being woken.
    /// </summary>
    private void Sleep()
    {
        task.Clock(monitoring.idleStart);
        // WaitOne returns false on timeout, so timeout is true when no WakeUp arrived within
        // WakeUpTimeout.
        var timeout = !wakeUp.WaitOne(WakeUpTimeout, false);
        task.Clock(monitoring.idleEnd);
        task.Add(monitoring.idleTotal, monitoring.idleStart, monitoring.idleEnd);

        if (timeout)
        {
            task.Add(monitoring.idleFull, monitoring.idleStart, monitoring.idleEnd);
        }
    }

    /// <summary>
    /// Can be called from another thread; it releases the pending or next Sleep.
    /// </summary>
    internal void WakeUp()
    {
        wakeUp.Set();
    }

    #endregion

    #region Public Properties

    internal ITask Task => task;

    #endregion

    #region IDispsoable implementation

    /// <summary>
    /// Disposes the wrapped task, so the driver owns the task's lifetime.
    /// </summary>
    public void Dispose()
    {
        task?.Dispose();
    }

    #endregion
}
