/*
 * Wraps a System.Threading.Timer so that a client callback fires once, or periodically, after
 * Interval milliseconds; the callback receives the timer's Name as its state. Start, Stop and
 * Reset arm or disarm the timer through Change and keep isActive and the notActive event in step,
 * so callers can test for an idle timer or wait for one. Every firing goes through HandleCallback,
 * inside a shared Lock when the timer was built with one. The static ManualFiring flag stops the
 * real timer from being armed, leaving Fire as the only trigger; in that mode, IsBackground moves
 * the callback onto a Task.
 */
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Represents a timer used for the timing control within the ECU Diagnostic Protocol Handler.
/// </summary>
internal class TimingTimer : IDisposable
{
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(TimingTimer)));

    /// <summary>
    /// Counts Start and Reset calls over the timer's life; nothing resets it.
    /// </summary>
    internal uint StartCounter; // only for debug purposes!

    [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Global")]
    internal static bool ManualFiring { get; set; }

    /// <summary>
    /// Starts signalled because a new timer is not armed.
    /// </summary>
    private readonly ManualResetEvent notActive = new ManualResetEvent(true);
    /// <summary>
    /// Cleared while a background callback Task runs and signalled when it finishes. It is used
    /// only under ManualFiring with IsBackground.
    /// </summary>
    private readonly ManualResetEvent backgroundCallbackNotRunning = new ManualResetEvent(true);

    internal ExecutionControl clientCallbackControl = new ExecutionControl();

    private Timer timer;
    private long interval;
    private bool isActive;
    private readonly TimerCallback clientCallback;
    private bool isSynced;
    private readonly Lock syncObject;

    public TimingTimer(TimerCallback callback, string name)
    {
        this.clientCallback = callback;
        this.Name = name;
        // Created unarmed. With this constructor, Interval stays 0 until set, so calling Start
        // before setting it arms a due time of 0 and fires almost at once.
        this.timer = new Timer(this.LocalCallback);
        TimingTimer.log.privateLog.Trace("Created Timer {0}.", this.Name);
    }

    public TimingTimer(TimerCallback callback, string name, bool isBackground) : this(callback, name)
    {
        this.IsBackground = isBackground;
    }

    public TimingTimer(TimerCallback callback, string name, Lock syncObject)
    {
        this.clientCallback = callback;
        this.Name = name;
        this.syncObject = syncObject;
        // A null lock falls back to the plain callback; isSynced then stays false, and Fire takes
        // the unsynced path too.
        if (this.syncObject != null)
        {
            this.isSynced = true;
            this.timer = new Timer(this.LocalSyncedCallback);
        }
        else
        {
            this.timer = new Timer(this.LocalCallback);
        }

        TimingTimer.log.privateLog.Trace("Created Timer {0}.", this.Name);
    }

    public TimingTimer(TimerCallback callback, int interval, bool doStart, bool autoReset, string name) : this(callback, name)
    {
        this.timer = new Timer(LocalCallback);
        // Interval is in milliseconds. IsAutoReset is set before Start so that doStart arms the
        // timer with the right period.
        this.interval = interval;
        this.IsAutoReset = autoReset;
        if (doStart) this.Start();
    }

    public string Name { get; set; }

    public void Fire()
    {
        if (this.isSynced)
        {
            // Runs the callback synchronously on the caller's thread through the same synced or
            // unsynced path a real expiry takes. It neither checks isActive nor touches the
            // underlying timer.
            this.LocalSyncedCallback(null);
        }
        else
        {
            this.LocalCallback(null);    
        }
    }

    public bool WaitForNotActive(int timeoutMs)
    {
        // Returns false if the timeout elapses while the timer is still armed.
        return this.notActive.WaitOne(timeoutMs, false);
    }

    public bool WaitForCallbackNotRunning(int timeoutMs)
    {
        return this.backgroundCallbackNotRunning.WaitOne(timeoutMs, false);
    }

    public int Interval
    {
        get => (int)this.interval;

        set
        {
            TimingTimer.log.privateLog.Trace("Timer {0} - Set Interval to {1} ms.", this.Name, value);
            // Only the next Start or Reset uses the new value; an armed timer keeps its current
            // schedule.
            this.interval = value;
        }
    }

    public bool IsActive => this.isActive;

    public bool IsAutoReset { get; set; }

    private void Change(long dueTime, long period)
    {
        Check.NotNull.Assert(TimingTimer.log, this.timer, "Timer is null.");
        // Under ManualFiring nothing is armed, yet Start and Stop still update isActive, so
        // IsActive keeps reporting what a real timer would be doing.
        if (!TimingTimer.ManualFiring)
        {
            this.timer.Change(dueTime, period);
        }
    }

    public void Start()
    {
        StartCounter++;
        this.isActive = true;
        // Cleared after isActive is set and before the timer is armed, so waiters on notActive
        // block until the timer stops or fires, even when it fires before Start returns.
        this.notActive.Reset();
        if (this.IsAutoReset)
        {
            // Periodic: with Interval 2000, the timer fires after 2 s and then every 2 s.
            this.Change(this.interval, this.interval);
        }
        else
        {
            // A period of -1 (infinite) gives a single expiry.
            this.Change(this.interval, -1);
        }

        TimingTimer.log.privateLog.Trace("Timer {0} started. AutoReset={1}.", this.Name, this.IsAutoReset);
    }

    public void Stop()
    {
        this.isActive = false;
        this.notActive.Set();
        // Due time and period of -1 disarm the timer; a callback that is already running is not
        // stopped.
        this.Change(-1, -1);
        TimingTimer.log.privateLog.Trace("Timer {0} stopped.", this.Name);
    }

    public void Reset()
    {
        // Change on an armed timer replaces its due time, so Reset restarts the full interval from
        // now.
        this.Start();
    }

    public void Dispose()
    {
        TimingTimer.log.privateLog.Trace("Timer {0} disposed.", this.Name);
        if (this.timer != null)
        {
            this.timer.Dispose();
            // With the field nulled, a later Start or Stop fails the not-null check in Change.
            // isActive is left as it was.
            this.timer = null;
        }
    }

    private void LocalCallback(object state)
    {
            try
            {
                this.HandleCallback();
            }
            catch (Exception exception)
            {
                // Exceptions from the callback are logged here instead of escaping on the timer
                // thread.
                TimingTimer.log.privateLog.Error(exception);
            }
    }

    private void HandleCallback()
    {
        TimingTimer.log.privateLog.State("Timer <{0}> fired.", this.Name);
        // A one-shot timer is marked idle before the client callback runs, so a callback that
        // calls Start again leaves the timer active.
        if (!this.IsAutoReset)
        {
            this.isActive = false;
            this.notActive.Set();
        }

        // The client callback is bracketed by EnterAndWait and Leave of clientCallbackControl.
        this.clientCallbackControl.EnterAndWait();
        if (TimingTimer.ManualFiring)
        {
            // IsBackground matters only under ManualFiring; real expiries always run the callback
            // inline.
            if (this.IsBackground)
            {
                // Client specified background execution
                // So run Callback in the background.
                this.backgroundCallbackNotRunning.Reset();
                // Leave below runs as soon as the Task is queued, not when the callback ends.
                // Callers use WaitForCallbackNotRunning to wait for the end.
                Task.Run(() =>
                {
                    this.clientCallback.Invoke(this.Name);
                }).ContinueWith(this.BackgroundCallbackDone);
            }
            else
            {
                // Client does not specify background execution
                // So run Callback in main thread
                this.clientCallback.Invoke(this.Name);
            }
        }
        else
        {

            using (TimingTimer.log.privateLog.TraceMethod($"TimerCallback <{this.Name}>"))
            {
                this.clientCallback.Invoke(this.Name);
            }
        }

        this.clientCallbackControl.Leave();
    }

    private async Task BackgroundCallbackDone(Task result)
    {
        // Awaits the callback Task before signalling backgroundCallbackNotRunning.
        await result;
        this.backgroundCallbackNotRunning.Set();
    }

    internal bool IsBackground { get; set; }

    private void LocalSyncedCallback(object state)
    {
        TimingTimer.log.privateLog.State("Synced timer <" + this.Name + "> fired.");
        // The shared Lock is held across the whole callback, so the callback cannot interleave
        // with other code holding the same Lock.
        using (this.syncObject.EnterScope())
        {
            this.LocalCallback(state);
        }
    }
}
