using System.Collections.Generic;
using System.Threading;
using Torronix.ApciPlus.Architecture.Commands.ReadPeriodicData;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Tasks;

/// <summary>
/// Abstract base class with the functionality a Progress tracker needs; basis points left is updated in parallel with time left.
/// </summary>
abstract class ProgressTracker : IProgress
{
    protected ProgressTracker(ulong initialEstimateUs)
    {
        stopwatch = null;
        IsDone = false;

        InitialEstimateUs = initialEstimateUs;
        TimeLeftEstimateUs = initialEstimateUs;

        // 10000 basis points means 100 percent left.
        BasisPointsLeft = 10000;
    }

    /// <summary>
    /// ProgressTrackers that do not have specific knowledge about progress other than the completion of the tracked <see cref="ITask"/>
    /// need to estimate progress the best they can. This method is used by such <see cref="ITask"/>.
    /// </summary>
    /// <returns></returns>
    public virtual uint EstimatePercentageDone()
    {
        return EstimateBasisPointsDone() / 100;
    }

    public uint EstimateBasisPointsDone()
    {
        // Evaluate must stay at or below 10000 or the unsigned subtraction wraps around.
        return 10000u - Evaluate();
    }

    public void Start()
    {
        stopwatch = new Stopwatch();
        HandleStart();
    }

    public void Done(bool isOk)
    {
        using Lock.Scope lockScope = lockObject.EnterScope();
        // Freezes the elapsed time; a failed run keeps its remaining basis points and time
        // estimate.
        totalTimeUs = ElapsedTimeUs;
        IsDone = true;
        if (isOk)
        {
            BasisPointsLeft = 0;
            TimeLeftEstimateUs = 0;
        }
        HandleDone();
    }

    public bool IsStarted
    {
        get { return null != stopwatch; }
    }

    public bool IsDone { get; private set; }

    public abstract uint Evaluate();

    public ulong InitialEstimateUs { get; private set; }

    public ulong TimeLeftEstimateUs { get; private set; }

    public ulong BasisPointsLeft { get; private set; }

    // Everything in microseconds for precision
    public ulong ElapsedTimeUs
    {
        get
        {
            if (!IsStarted) return 0; // Zero until started
            if (IsDone) return totalTimeUs; // Constant once done
            return GetElapsedTime(stopwatch); // Dynamic until done
        }
    }

    protected static ulong GetElapsedTime(Stopwatch stopwatch)
    {
        // Multiplies before dividing to keep microsecond precision; the product overflows only for
        // very long runs.
        return 1000000UL * (ulong)stopwatch.Ticks / (ulong)Stopwatch.TicksPerSecond;
    }


    protected abstract void HandleStart();

    protected abstract void HandleDone();


    /// <summary>
    /// Used by inheriting ProgressTracker implementations; updates BasisPointsLeft in parallel with TimeLeftEstimateUs.
    /// </summary>
    /// <param name="newTimeLeftEstimateUs"></param>
    /// <returns></returns>
    protected uint Recalculate(ulong newTimeLeftEstimateUs)
    {
        using Lock.Scope lockScope = lockObject.EnterScope();
        // Once no time is left, nothing more is estimated.
        if (TimeLeftEstimateUs == 0)
        {
            return 0;
        }

        // A longer estimate only raises the time left and leaves BasisPointsLeft as it is. The
        // value returned here is in basis points, like the other paths.
        if (newTimeLeftEstimateUs > TimeLeftEstimateUs)
        {
            TimeLeftEstimateUs = newTimeLeftEstimateUs;
            return (uint)BasisPointsLeft;
        }

        ulong deltaTime = TimeLeftEstimateUs - newTimeLeftEstimateUs;
        // Reduces the basis points left by the share of time used. For example 8000 left with the
        // time left falling from 10 s to 7.5 s gives 2000 less, so 6000.
        ulong deltaBasisPoints = BasisPointsLeft * deltaTime / TimeLeftEstimateUs;
        if (deltaBasisPoints == 0)
        {
            return (uint)BasisPointsLeft;
        }

        BasisPointsLeft -= deltaBasisPoints;
        if (BasisPointsLeft == 0)
        {
            // Never reaches 0 through estimation; only Done with success sets it to zero.
            BasisPointsLeft = 1; // Since we're writing the BasisPoints left, this should continue to evaluate at 1 basis point left.
        }

        TimeLeftEstimateUs = newTimeLeftEstimateUs;

        return (uint)BasisPointsLeft;
    }

    private Stopwatch? stopwatch;
    private readonly Lock lockObject = new Lock();
    private ulong totalTimeUs;
}

/// <summary>
/// Progress trackers that track progress by other means than stepping through a numbered sequence also need to mix in some simulated time progress
/// besides their 100% knowledge true progression.
/// This Progress tracker base class which communicate progress of background read data through callbacks.
/// </summary>
class ReadPeriodicDataProgressTracker : ProgressTracker
{
    /// <summary>
    /// One-millisecond initial estimate; this tracker reports progress through samples, not through
    /// Evaluate.
    /// </summary>
    public ReadPeriodicDataProgressTracker() : base(1000)
    {
        samples = new List<PeriodicDataSample>();
    }

    public void AddSample(PeriodicDataSample periodicDataSample)
    {
        using Lock.Scope lockScope = syncObj.EnterScope();
        samples.Add(periodicDataSample);
    }

    /// <summary>
    /// Get number of read data samples, clearing current list
    /// </summary>
    /// <returns>List of samples</returns>
    public List<PeriodicDataSample> GetAndClearSamples()
    {
        using Lock.Scope lockScope = syncObj.EnterScope();
        // Returns a copy and empties the list under the lock, so samples added by other threads
        // are neither lost nor returned twice.
        List<PeriodicDataSample> retList = new List<PeriodicDataSample>();
        foreach (PeriodicDataSample i in samples)
        {
            retList.Add(i);
        }
        samples.Clear();
        return retList;
    }

    private List<PeriodicDataSample> samples;
    private readonly Lock syncObj = new Lock();

    /// <summary>
    /// Not used by this progress tracker.
    /// </summary>
    /// <returns>Zero</returns>
    public override uint EstimatePercentageDone()
    {
        return 0;
    }

    /// <summary>
    /// Require Evaluate function.
    /// Do not use this call since it's not used in this particularly Progress tracker.
    /// </summary>
    /// <returns>Zero</returns>
    public override uint Evaluate()
    {
        return 0;
    }

    protected override void HandleStart()
    {
    }

    protected override void HandleDone()
    {
    }
}
