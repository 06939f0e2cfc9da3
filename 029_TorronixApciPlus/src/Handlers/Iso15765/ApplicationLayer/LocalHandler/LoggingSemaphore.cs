using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Queued permit that preserves FIFO ordering when multiple callers wait.
/// <see cref="SemaphoreSlim"/> hands permits out to whichever thread legacy
/// timing wakes first; this class hands them to waiters in arrival order.
/// </summary>
internal sealed class FifoGate : IDisposable
{
    /// <summary>
    /// One parked caller; Granted and Abandoned are only read or written under the gate lock.
    /// </summary>
    private sealed class Waiter
    {
        public bool Granted;
        public bool Abandoned;
        public readonly ManualResetEventSlim Signal = new(false);
    }

    private readonly object gate = new();
    private readonly LinkedList<Waiter> queue = new();
    /// <summary>
    /// True only while nobody holds the permit and the queue is empty; Release keeps it false when
    /// it hands the permit straight to a waiter.
    /// </summary>
    private bool available = true;
    private bool disposed;
    
    public int WaiterCount
    {
        get 
        {
            lock (gate)
            {
                return queue.Count;
            }
        }
    }

    /// <summary>Optional hook so host code can log contention (invoked outside the gate lock).</summary>
    internal Action<int>? WaiterParked;

    /// <summary>
    /// Takes the permit immediately when nobody is waiting; otherwise null.
    /// Used to decide fail-fast vs queue on async/busy before parking a thread.
    /// </summary>
    public FifoTicket? TryEnter()
    {
        lock (gate)
        {
            // Refuses whenever anyone is queued, so a late caller can never jump ahead of parked
            // waiters.
            if (this.disposed || !available || queue.Count > 0)
            {
                return null;
            }
            available = false;
            return new FifoTicket(this);
        }
    }

    /// <summary>
    /// Waits at the back of the queue (after earlier waiters).
    /// Returns a ticket on success, or null when timeoutMs elapses before this
    /// waiter reaches the front.
    /// </summary>
    public FifoTicket? Enter(int timeoutMs)
    {
        // Created under the lock but waited on outside it, so the thread sleeps without blocking
        // Release or other entrants.
        Waiter? waiter;

        lock (gate)
        {
            if (this.disposed)
            {
                return null;
            }
            
            if (available && queue.Count == 0)
            {
                available = false;
                return new FifoTicket(this);
            }

            waiter = new Waiter();
            queue.AddLast(waiter);
        }

        // Called after the lock is dropped so a slow or throwing hook cannot stall the gate; the
        // depth may already be stale.
        NotifyWaiterParkedSafely(WaiterCount);

        try
        {
            // The return value is ignored: the Granted flag checked under the lock decides the
            // outcome, which also covers a grant landing just after the timeout.
            waiter.Signal.Wait(timeoutMs);

            lock (gate)
            {
                if (waiter.Granted)
                {
                    return new FifoTicket(this);
                }
                // Marked and removed together so Release cannot hand the permit to a waiter that
                // has already given up.
                waiter.Abandoned = true;
                queue.Remove(waiter);
                return null;
            }
        }
        finally
        {
            // Runs only after the waiter has left the queue or been granted, so Release never sets
            // a disposed event.
            waiter.Signal.Dispose();
        }
    }

    private void NotifyWaiterParkedSafely(int depth)
    {
        var hook = WaiterParked;
        if (hook is null)
            return;

        // Each subscriber runs on its own so one throwing hook does not stop the others or the
        // caller.
        foreach (var hookCallback in hook.GetInvocationList().OfType<Action<int>>())
        {
            try
            {
                hookCallback.Invoke(depth);
            }
            catch
            {
            }
        }
    }

    internal void Release()
    {
        lock (gate)
        {
            if (this.disposed == true)
            {
                return;
            }
            // Hand the permit to the next live waiter without exposing a
            // permit count. SemaphoreSlim.Release makes the permit visible
            // even when a queued thread is about to take it, which lets a
            // second caller stomp the previous response.
            var node = queue.First;
            while (node is not null)
            {
                var next = node.Next;
                var waiter = node.Value;
                // Skips waiters that gave up; their threads have already returned null.
                if (waiter.Abandoned)
                {
                    queue.Remove(node);
                    node = next;
                    continue;
                }

                queue.Remove(node);
                waiter.Granted = true;
                waiter.Signal.Set();
                return;
            }

            // Reached only when no live waiter exists, so the permit becomes free again.
            available = true;
        }
    }

    public void Dispose()
    {
        lock (gate)
        {
            if (this.disposed == true)
            {
                return;
            }
            this.disposed = true;

            // Wakes every parked thread; they see Granted false and return null.
            foreach (var waiter in queue)
            {
                waiter.Abandoned = true;
                waiter.Signal.Set();
            }
            queue.Clear();
            available = true;
        }
    }
}

internal sealed class FifoTicket : IDisposable
{
    private FifoGate? gate;

    internal FifoTicket(FifoGate gate)
    {
        this.gate = gate;
    }

    public void Release()
    {
        // Exchange makes a second Release or Dispose a no-op, so one ticket frees the permit at
        // most once.
        var g = Interlocked.Exchange(ref this.gate, null);
        g?.Release();
    }

    public void Dispose() => Release();
}

/// <summary>
/// Thin wrapper over a shared SemaphoreSlim that writes a debug line for each acquire, timeout and
/// release.
/// </summary>
public class LoggingSemaphore
{
    private static readonly DoubleLog log = new DoubleLog("LoggingSemaphore");
    private readonly SemaphoreSlim wrappedSemaphore;
    private readonly string name;

    public LoggingSemaphore(SemaphoreSlim wrappedSemaphore, string localName)
    {
        this.wrappedSemaphore = wrappedSemaphore;
        this.name = localName;
    }

    public bool WaitOne(int timeout)
    {
        bool acquired = this.wrappedSemaphore.Wait(timeout);
        if (acquired)
        {
            log.Private.Debug(string.Format("Aquired the semaphore: {0}", (object) this.name), Array.Empty<object>());
            return acquired;
        }
        log.Private.Debug(string.Format("Timed out waiting for semaphore: {0}", (object) this.name), Array.Empty<object>());
        return acquired;
    }

    public int Release()
    {
        try
        {
            var count = this.wrappedSemaphore.Release();
            log.Private.Debug(string.Format("Released Semaphore {0}, Current Count: {1}", (object) this.name, (object) count), Array.Empty<object>());
            return count;
        }
        catch (Exception ex)
        {
            // Logged then rethrown, so a release beyond the maximum count still reaches the
            // caller.
            log.Private.Debug(string.Format("Exception on Release semaphore {0}: {1}", (object) this.name, (object) ex.Message), Array.Empty<object>());
            throw;
        }
    }

    public void Close()
    {
        this.wrappedSemaphore.Dispose();
    }
}
