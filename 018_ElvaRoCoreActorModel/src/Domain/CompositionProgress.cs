namespace ElvaRo.Core.ActorModel.Domain;

using System.Collections.Concurrent;
using System.Diagnostics;

using Akka.Actor;

using ElvaRo.Core.ActorModel.Interfaces;

/// <param name="numberOfChildActors">The number of child actors that declared work inside</param>
[DebuggerDisplay("Composition [Status:{Status} Progress:{Value}]")]
internal class CompositionProgress(int? numberOfChildActors = null) : IProgress
{
    /// <summary>
    /// Statuses that is acceptable by system to complete a progress
    /// </summary>
    private static readonly IReadOnlyList<ProgressStatus> PartialSuccess =
    [
        ProgressStatus.Completed,
        ProgressStatus.Errored,
        ProgressStatus.Cancelled
    ];

    /// <summary>
    /// Statuses that is not acceptable by system to complete a progress
    /// </summary>
    private static readonly IReadOnlyList<ProgressStatus> PartialError =
    [
        ProgressStatus.Errored,
        ProgressStatus.Cancelled
    ];

    private const uint MaxProgressValue = 100;

    private readonly IDictionary<IActorRef, IProgress> actorsCache =
        new ConcurrentDictionary<IActorRef, IProgress>();

    private SingleProgress? tempProgress;

    public uint Value
    {
        get
        {
            var progresses = actorsCache.Values.Select(x => x).ToList();
            if (progresses.IsNullOrEmpty())
            {
                return 0;
            }

            var count = numberOfChildActors ?? progresses.Count;

            // Average of child values over the declared child count, so unreported children count
            // as zero: with 4 declared and values 100 and 50, the result is floor(150 / 4) = 37.
            var value = (uint)Math.Floor((float)progresses.Select(p => p.Value).Aggregate((x, y) => x + y) / count);

            // Capped at 100 in case the declared count is smaller than the number of children
            // present.
            return value > MaxProgressValue ? MaxProgressValue : value;
        }
    }

    public ProgressStatus Status
    {
        get
        {
            var children = GetProgressChildren();
            // With no children and no forced status, nothing has reported yet.
            if (children.IsNullOrEmpty() && tempProgress is null)
            {
                return ProgressStatus.NotInitialized;
            }

            // A status forced on an empty composition wins until a child is added or updated.
            if (tempProgress is not null)
            {
                return tempProgress.Status;
            }

            // Statuses come from the leaves, so nested compositions are flattened rather than
            // judged as one child.
            var cStatus = CalculateProgressStatus([.. children.Select(p => p.Status)]);

            //If number of child actors is more than known upload
            return numberOfChildActors > actorsCache.Count && cStatus.IsFinished()
                ? ProgressStatus.InProgress
                : cStatus;
        }
    }

    public ProgressType Type { get; } = ProgressType.Composition;

    /// <summary>
    /// Order matters: a uniform status wins first, then any mix of only errored and cancelled
    /// counts as errored, then any finished mix that includes a completed child counts as
    /// completed; anything else still running is in progress.
    /// </summary>
    private static ProgressStatus CalculateProgressStatus(IReadOnlyList<ProgressStatus> statuses)
        => statuses switch
        {
            _ when statuses.All(s => s == ProgressStatus.Completed) => ProgressStatus.Completed,
            _ when statuses.All(s => s == ProgressStatus.Cancelled) => ProgressStatus.Cancelled,
            _ when statuses.All(s => s == ProgressStatus.Errored) => ProgressStatus.Errored,
            _ when statuses.All(s => s == ProgressStatus.NotInitialized) => ProgressStatus.NotInitialized,
            _ when statuses.All(PartialError.Contains) => ProgressStatus.Errored,
            _ when statuses.All(PartialSuccess.Contains) => ProgressStatus.Completed,
            _ => ProgressStatus.InProgress
        };

    /// <summary>
    /// Walks nested compositions recursively and returns only leaf progresses; other progress kinds
    /// are dropped.
    /// </summary>
    private IReadOnlyList<IProgress> GetProgressChildren()
    {
        var all = actorsCache.Values.ToList();
        List<IProgress> progresses = [];

        foreach (var progress in all)
        {
            switch (progress)
            {
                // if at any point we find an actor that's not a composition progress or an actor that is finished
                // we add it the list
                case SingleProgress or EmptyProgress or CompletedProgress or ErroredProgress:
                    progresses.Add(progress);
                    break;

                // if at any point we find an actor that is a composition progress
                // we go deeper until there is a "leaf"
                case CompositionProgress c:
                    progresses.AddRange(c.GetProgressChildren());
                    break;
            }
        }

        return progresses;
    }

    public IReadOnlyList<IActorRef> GetChildrenActors() => [.. actorsCache.Keys];

    /// <summary>
    /// Nobody actors are left out, even when their status matches.
    /// </summary>
    public IReadOnlyList<IActorRef> GetChildrenActors(ProgressStatus status)
        => actorsCache.Where(a => a.Value.Status == status && !a.Key.IsNobody()).Select(a => a.Key).ToList();

    /// <inheritdoc />
    public IReadOnlyList<IActorRef> GetChildrenActors(params ProgressStatus[] statuses)
    {
        if (statuses is null || statuses.Length is 0)
        {
            return GetChildrenActors();
        }

        // Duplicates are removed so a single repeated status takes the one-status path.
        var distinctStatuses = statuses.Distinct().ToList();
        if (distinctStatuses.Count == 1)
        {
            return GetChildrenActors(distinctStatuses.First());
        }

        return actorsCache.Where(a => distinctStatuses.Contains(a.Value.Status)).Select(a => a.Key)
            .ToList();
    }

    public void AddProgress(IActorRef actor, IProgress progress)
    {
        ArgumentNullException.ThrowIfNull(actor);
        ArgumentNullException.ThrowIfNull(progress);

        // Adding itself would make status and value walks recurse without end.
        if (ReferenceEquals(progress, this))
        {
            throw new NotSupportedException("You can NOT add 'this'. use a different reference to update");
        }

        // There is nothing to do with a Nobody actor
        if (actor.IsNobody())
        {
            return;
        }

        // Any status forced while empty is dropped once a real child appears.
        tempProgress = null;

        // Add throws if the actor is already present; use UpdateProgress to replace a share.
        actorsCache.Add(actor, progress);
    }

    public void UpdateProgress(IActorRef actor, IProgress progress)
    {
        ArgumentNullException.ThrowIfNull(actor);
        ArgumentNullException.ThrowIfNull(progress);

        // Storing itself would make status and value walks recurse without end.
        if (ReferenceEquals(progress, this))
        {
            throw new NotSupportedException("You can NOT update 'this'. use a different reference to update");
        }

        // There is nothing to do with a Nobody actor
        if (actor.IsNobody())
        {
            return;
        }

        // Any status forced while empty is dropped once a real child reports.
        tempProgress = null;

        // Overriding updates
        actorsCache[actor] = progress;
    }

    public void MarkAsCompleted()
        => MarkAsFinished(ProgressStatus.Completed, sp => sp.MarkAsCompleted());

    public void MarkAsErrored()
        => MarkAsFinished(ProgressStatus.Errored, sp => sp.MarkAsErrored());

    public void MarkAsCancelled()
        => MarkAsFinished(ProgressStatus.Cancelled, sp => sp.MarkAsCancelled());

    public IProgress Clone()
    {
        // The declared child count is carried over so the clone averages the same way.
        var clone = new CompositionProgress(numberOfChildActors);
        foreach (var actorEntry in actorsCache)
        {
            // Children are cloned one by one so later updates to the copy leave this instance
            // unchanged.
            clone.AddProgress(actorEntry.Key, actorEntry.Value.Clone());
        }

        // A status forced on an empty composition is carried over as well.
        clone.tempProgress = tempProgress;

        return clone;
    }

    private void MarkAsFinished(ProgressStatus status, Action<SingleProgress> singleProgressAction)
    {
        ArgumentNullException.ThrowIfNull(singleProgressAction);

        // With no children the final status is held in a stand-alone progress, since there is
        // nothing to mark.
        if (actorsCache.IsNullOrEmpty())
        {
            var finalProgress = new SingleProgress();
            singleProgressAction(finalProgress);
            tempProgress = finalProgress;

            return;
        }

        // Already finished
        if (Status.IsFinished())
        {
            return;
        }

        // We only want to mark as finished
        if (!status.IsFinished())
        {
            return;
        }

        // Set all of the progresses to the same status
        foreach (var actorEntry in actorsCache.ToList())
        {
            var finalProgress = new SingleProgress();
            singleProgressAction(finalProgress);
            actorsCache[actorEntry.Key] = finalProgress;
        }
    }
}
