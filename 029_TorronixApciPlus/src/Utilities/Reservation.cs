using System;
using System.Collections.Generic;
using System.Threading;

namespace Torronix.ApciPlus.Utilities;

/// <summary>   A reservation. </summary>
internal class Reservation
{
    public readonly AutoResetEvent available = new AutoResetEvent(false);

    public int priority;
    public uint durationMs;
    public long startTime;
    public int context;
    /// <summary>
    /// One event per managed thread id, shared by every reservation made on that thread.
    /// </summary>
    private static readonly Dictionary<int, AutoResetEvent> Events = new Dictionary<int, AutoResetEvent>();
    private static readonly System.Threading.Lock EventsSync = new System.Threading.Lock();

    public Reservation(int priority, uint durationMs)
    {
        this.priority = priority;
        this.durationMs = durationMs;
        // Ticks are 100 ns, so TimeRemainingMs divides elapsed ticks by 10000 to get milliseconds.
        startTime = DateTime.Now.Ticks;
        // GetEvent keys on this creating thread, so the event belongs to the thread rather than to
        // this object.
        context = ThisContext;
    }

    /// <summary>   Adjusts the specified priority and duration. </summary>
    /// <param name="priority"> The priority. </param>
    /// <param name="durationMs">The duration. </param>
    public void Adjust(int priority, uint durationMs)
    {
        // Priority can only go up here.
        if (this.priority < priority)
        {
            this.priority = priority;
        }

        // TimeRemainingMs is negative once expired, so any positive duration restarts the window;
        // e.g. with 200 ms left, a request for 500 starts a new 500 ms window from now.
        if (TimeRemainingMs < durationMs)
        {
            this.durationMs = durationMs;
            startTime = DateTime.Now.Ticks;
        }

        available.Reset();
    }

    /// <summary>   Gets the time remaining in milliseconds. </summary>
    /// <value> The time remaining milliseconds. </value>
    public int TimeRemainingMs => unchecked((int) (durationMs - ((DateTime.Now.Ticks - startTime) / 10000)));

    /// <summary>   Gets the context this reservation is in. </summary>
    public static int ThisContext => Thread.CurrentThread.ManagedThreadId;
    
    /// <inheritdoc cref="object.ToString"/>
    public override string ToString()
    {
        return $"Reservation[context={context}, prio={priority}, startTime={startTime}, duration={durationMs}]";
    }

    /// <summary>   Gets an event that represents this reservation. </summary>
    /// <returns>   The event. </returns>
    public AutoResetEvent GetEvent()
    {
        using var _ = EventsSync.EnterScope();
        if (!Events.TryGetValue(context, out var e))
        {
            e = new AutoResetEvent(false);
            Events.Add(context, e);
        }

        return e;
    }
        
    /// <summary>   Signals this reservation's event. </summary>
    public void Signal()
    {
        GetEvent().Set();
    }
}
