/*
 * Serializes use of a security target by security level. Callers at the active level share it
 * through a reference counter, and callers at any other level block until that counter falls to
 * zero. Enter and Leave must be paired: the first Enter at a new level runs the target's
 * Initialize, and the Leave that brings the counter to zero runs Terminate and wakes the callers
 * waiting for the next queued level. Blocked callers wait on their own handle objects kept in a
 * SecurityEntry. A manual reset event holds back same-level callers until a running Initialize
 * ends, and passes its failure on to them.
 */
using System.Collections;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using SecuritySignal = Torronix.ApciPlus.Architecture.Security.SecurityEntry;

namespace Torronix.ApciPlus.Architecture.Security;

internal class Security : ISecurity, IDisposable
{
    /// <summary>
    /// Guards counter, queue, securityEntry and the level switch; every state change in Enter,
    /// Leave and ResetSecurity happens inside it.
    /// </summary>
    private readonly Lock syncObject = new();
    private ISecurityTarget? target;
    /// <summary>
    /// Number of current holders of CurrentSecurityLevel; zero means any level may be taken next.
    /// </summary>
    private uint counter;
    /// <summary>
    /// Levels asked for by blocked callers, each stored once, in request order; Signal takes them
    /// from the front.
    /// </summary>
    private Queue queue = new();
    private SecurityEntry securityEntry = new();
    /// <summary>
    /// Signal for transient state overall
    /// </summary>
    private readonly ManualResetEvent noTransientState = new(true);
    /// <summary>
    /// Exception from the last failed Initialize, rethrown to same-level callers that were waiting
    /// on noTransientState.
    /// </summary>
    private Exception? exceptionDuringTransientWait;
    /// <summary>
    /// True while target.Initialize runs, so ResetSecurity calls made in that time change nothing.
    /// </summary>
    private bool ignoreResetSecurity;

    private static readonly DoubleLog log = new DoubleLog(typeof(Security));
    /// <summary>
    /// Limits both the total time Enter spends queued and each single wait on a handle or on
    /// noTransientState.
    /// </summary>
    private const int SecurityTimeoutMs = 10000;

    // Security class will use this to lock the data that it works on, since the SecuritySignal class is not thread safe
    internal Lock SyncObject => syncObject;

    internal Security(ISecurityTarget? target)
    {
        this.target = target;
    }

    public void Enter(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier>? dids)
    {
        Enter(securityData, securityLevel, fingerprint, dids, 0);
    }

    /// <summary>
    /// Example: level 3 is held with counter 2 and a caller asks for level 5, so it queues 5 and
    /// waits. When both level-3 holders leave, Signal wakes it, the loop finds counter 0, sets
    /// level 5 and counter 1, and runs Initialize.
    /// </summary>
    internal void Enter(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier>? dids, int priority)
    {
        using (log.Private.TraceMethod("Enter"))
        {
            log.Private.Trace("Enter begin counter={0:x2}, reqLevel={1:x2}, currentLevel={2:x2}", counter, securityLevel, CurrentSecurityLevel);
            var doInitialize = false;
            var doNext = false;
            // Start time for the overall timeout; it is not reset when a woken caller has to queue
            // again.
            var start = DateTime.Now;
            do
            {
                // Replaced by a fresh handle from securityEntry when the caller must wait, so each
                // pass of the loop waits on its own object.
                var handle = new object();
                // Lock down any activity that is not of the required security level
                using (SyncObject.EnterScope())
                {
                    doNext = IsAccesible(securityLevel);
                    if (doNext)
                    {
                        // A level switch starts the transient state, so same-level callers that
                        // arrive before Initialize ends wait on noTransientState instead of using
                        // a target that is not yet set up.
                        if (CurrentSecurityLevel != securityLevel)
                        {
                            doInitialize = true;
                            noTransientState.Reset();
                            CurrentSecurityLevel = securityLevel;
                        }
                        counter++;
                    }
                    else
                    {
                        // Each waiting call gets its own handle under its level, and Signal pulses
                        // all handles of one level together.
                        handle = securityEntry.Add(securityLevel);
                        Monitor.Enter(handle);
                    }
                }
                if (!doNext)
                {
                    // The handle is locked before leaving SyncObject, so Monitor.Wait can release it
                    // and no pulse can be sent before this caller is waiting.
                    try
                    {
                        log.Private.Trace("Waiting for security ...");
                        // Checked on every pass, because a woken caller may find another level
                        // active again and loop back to queue.
                        if ((DateTime.Now - start).TotalMilliseconds > SecurityTimeoutMs)
                        {
                            throw new Exception("Timeout trying to acquire security access.");
                        }
                        // Monitor.Wait releases the handle while waiting and returns false only if
                        // no pulse arrives within the timeout.
                        if (!Monitor.Wait(handle, SecurityTimeoutMs))
                        {
                            throw new Exception("Timeout waiting for security access.");
                        }
                    }
                    finally
                    {
                        Monitor.Exit(handle);
                    }
                }
            } while (doNext == false);

            // Initialize runs outside SyncObject, so other callers can queue or join the same
            // level while the target is being set up.
            if (doInitialize)
            {
                try
                {
                    Initialize(securityData, securityLevel, fingerprint, dids, priority);
                }
                catch (Exception ex)
                {
                    // A failure rolls the state back to level 0 and counter 0 and wakes the next
                    // queued level. It also releases same-level waiters, which then see counter 0
                    // and rethrow the stored exception.
                    using (SyncObject.EnterScope())
                    {
                        CurrentSecurityLevel = 0;
                        exceptionDuringTransientWait = ex;
                        counter = 0;
                        Signal();
                        noTransientState.Set();
                    }
                    throw;
                }

                using (SyncObject.EnterScope())
                {
                    noTransientState.Set();
                }
            }
            else
            {
                // A same-level caller already holds a count, but must not go on until the caller
                // that switched the level has finished Initialize.
                if (!noTransientState.WaitOne(SecurityTimeoutMs))
                {
                    throw new Exception("Timeout waiting for transient security access.");
                }
                using (SyncObject.EnterScope())
                {
                    // Counter zero or another level after the wait means Initialize failed, or the
                    // level was reset, while this caller was waiting.
                    if (counter == 0 || CurrentSecurityLevel != securityLevel)
                    {
                        throw exceptionDuringTransientWait ?? new Exception("Unexpected security failure.");
                    }
                }
            }
            log.Private.Trace("Enter end counter={0:x2}, reqLevel={1:x2}, currentLevel={2:x2}", counter, securityLevel, CurrentSecurityLevel);
        }
    }

    /// <summary>
    /// Calls the target, if any, with ResetSecurity suppressed for the duration; the flag is
    /// cleared even when the target throws.
    /// </summary>
    internal void Initialize(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier>? dids, int priority)
    {
        if (target != null)
        {
            ignoreResetSecurity = true;
            try
            {
                target.Initialize(securityData, securityLevel, fingerprint, dids, priority);
            }
            finally
            {
                ignoreResetSecurity = false;
            }
        }
    }

    public void Leave(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier>? dids)
    {
        Leave(securityData, securityLevel, fingerprint, dids, 0);
    }

    /// <summary>
    /// A Leave with the counter already at zero does nothing. The last Leave calls Terminate under
    /// SyncObject, and Signal runs in finally so queued callers wake even if Terminate throws.
    /// CurrentSecurityLevel is kept, so a later Enter at the same level only raises the counter and
    /// does not call Initialize again.
    /// </summary>
    internal void Leave(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier>? dids, int priority)
    {
        using (log.Private.TraceMethod("Leave"))
        {
            log.Private.Trace("Leave begin counter={0:x2}, reqLevel={1:x2}, currentLevel={2:x2}", counter, securityLevel, CurrentSecurityLevel);
            using (SyncObject.EnterScope())
            {
                if (counter > 0)
                {
                    if (--counter == 0)
                    {
                        try
                        {
                            Terminate(securityData, securityLevel, fingerprint, dids, priority);
                        }
                        finally
                        {
                            Signal();
                        }
                    }
                }
            }
            log.Private.Trace("Leave end counter={0:x2}, reqLevel={1:x2}, currentLevel={2:x2}", counter, securityLevel, CurrentSecurityLevel);
        }
    }

    private void Terminate(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier>? dids, int priority)
    {
        target?.Terminate(securityData, securityLevel, fingerprint, dids, priority);
    }

    /// <summary>
    /// A false result also records the level in the queue, so this is only called with SyncObject
    /// held.
    /// </summary>
    private bool IsAccesible(byte securityLevel)
    {
        // You are accessible if level id the same or if nobody is accessing

        if (CurrentSecurityLevel == securityLevel || counter == 0)
        {
            return true;
        }
        // Queue the request (double entries are filtered out in the queue)
        if (!queue.Contains(securityLevel))
        {
            queue.Enqueue(securityLevel);
        }
        return false;
    }

    /// <summary>
    /// Wakes only the callers of the oldest queued level, and later levels stay queued. lock(h)
    /// blocks until the waiter has entered Monitor.Wait, because the waiter locked its handle
    /// before leaving SyncObject, so the pulse cannot be lost.
    /// </summary>
    private void Signal()
    {
        // Signal the next entry levels, if any
        if (queue.Count > 0)
        {
            var nextLevel = (byte)queue.Dequeue();
            foreach (var h in securityEntry.GetAndRemove(nextLevel))
            {
                lock (h)
                {
                    Monitor.Pulse(h);
                }
            }
        }
    }

    /// <summary>
    /// Setting the counter directly skips Initialize, Terminate and Signal.
    /// </summary>
    public uint Counter
    {
        get
        {
            using (SyncObject.EnterScope())
            {
                return counter;
            }
        }
        set
        {
            using (SyncObject.EnterScope())
            {
                counter = value;
            }
        }
    }

    /// <summary>
    /// Forces level 0 and counter 0 and wakes the next queued level without calling Terminate; it
    /// has no effect while Initialize runs.
    /// </summary>
    public void ResetSecurity()
    {
        using (SyncObject.EnterScope())
        {
            if (ignoreResetSecurity)
            {
                return;
            }
            counter = 0;
            CurrentSecurityLevel = 0;
            Signal();
        }
    }

    public bool IsActive
    {
        get
        {
            using (SyncObject.EnterScope())
            {
                return counter != 0;
            }
        }
    }

    public byte CurrentSecurityLevel { get; set; }

    /// <summary>
    /// Only drops the target, so later Initialize and Terminate calls do nothing; the counter and
    /// queue are left as they are.
    /// </summary>
    public void Dispose()
    {
        using (SyncObject.EnterScope())
        {
            this.target = null;
        }
    }

}
