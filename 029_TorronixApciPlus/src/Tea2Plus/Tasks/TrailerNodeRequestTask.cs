/*
 * Discovers trailer nodes and reads three data identifiers from each one, in a parallel task set
 * whose failOnSingleFail flag is cleared. A FindTrailerNodesTask raises NewNodeEvent for each node
 * it finds. Each node not seen before is recorded and gets its own ReadDataToTrailerNodeTask,
 * added to this set. Progress goes through a PartialProgressTracker, which is told once that the
 * discovery part is done. PopProgressItems hands out each finished read task's node once.
 * GetResult returns all found nodes after completion, but first throws the first communication
 * exception of any subtask.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class TrailerNodeRequestTask : ParallelTaskSet
{
    private readonly IDiagnosticServices _appLayer;
    /// <summary>
    /// DIDs read from every node; filled in the constructor before discovery is set up, so the list
    /// is complete when the first node arrives.
    /// </summary>
    private readonly List<ushort> _dids = new();
    private readonly ushort _sa;
    /// <summary>
    /// Found nodes in discovery order; a node already in the list, by its equality, is not added
    /// again.
    /// </summary>
    private readonly List<Tea2PlusTrailerNode> _nodes = new();
    private FindTrailerNodesTask _findNodesTask;
    /// <summary>
    /// Read tasks whose node has already been returned by PopProgressItems, so each node is popped
    /// only once.
    /// </summary>
    private readonly List<ReadDataToTrailerNodeTask> _poppedTasks = new();
    private bool hasReportedPartial;

    public TrailerNodeRequestTask(IDiagnosticServices appLayer, ushort sa, int priority) : base(priority)
    {
        _sa = sa;
        _appLayer = appLayer;
        failOnSingleFail = false;
        // The DIDs must be added before SetupFindNodes, because read tasks created for new nodes
        // share this list.
        AddDid(DataIdentifier.systemNameOrEngineTypeDataIdentification);
        AddDid(DataIdentifier.VIN);
        AddDid(DataIdentifier.brakesAndRunningGearTrailerRemoteAddress);
        SetupFindNodes(priority, sa, appLayer);
        // The tracker is created with twice the P2Client timing value and 50.
        ProgressTracker = new PartialProgressTracker(this, (uint)(appLayer.GetTiming().P2Client * 2), 50);
    }

    private void AddDid(DataIdentifier did)
    {
        _dids.Add((ushort)did);
    }

    private void SetupFindNodes(int priority, ushort sa, IDiagnosticServices appLayer)
    {
        _findNodesTask = new FindTrailerNodesTask(appLayer, sa, priority);

        Add(_findNodesTask);
        // The handler runs whenever the find task reports a node; it adds a subtask to this set
        // while the set is already running.
        _findNodesTask.NewNodeEvent += AddReadDataToNodeTask;
    }

    private void AddReadDataToNodeTask(Tea2PlusTrailerNode node)
    {
        if (_nodes.Contains(node))
        {
            return;
        }
        _nodes.Add(node);
        // Each read task gets the same _dids list instance and the TimeMonitor this set has when
        // the node is found.
        var readDataToTrailerNodeTask = new ReadDataToTrailerNodeTask(_appLayer, _sa, node, _dids, Priority) {TimeMonitor = TimeMonitor};
        readDataToTrailerNodeTask.CompletionEvent += OnSubtaskCompletion;
        Add(readDataToTrailerNodeTask);
    }

    private void OnSubtaskCompletion(ITask completingTask)
    {
        return;
    }

    private List<Tea2PlusTrailerNode> GetFoundNodes()
    {
        return _nodes;
    }

    /// <summary>
    /// The first call after the find task has completed tells the tracker that the partial task is
    /// done; hasReportedPartial keeps this to one call. The returned percentage is truncated to an
    /// int.
    /// </summary>
    public override Architecture.Tasks.Progress GetProgress()
    {
        if (_findNodesTask?.State == TaskState.Completed)
        {
            if (!hasReportedPartial)
            {
                hasReportedPartial = true;
                (ProgressTracker as PartialProgressTracker)?.PartialTaskDone(this);
            }
        }

        return new Architecture.Tasks.Progress((int)GetProgressPercentage());
    }

    /// <summary>
    /// A communication exception on any subtask is thrown even when the set itself completed.
    /// Otherwise a failed set throws its first exception, an unfinished set returns null, and a
    /// completed set returns every found node.
    /// </summary>
    public TrailerNodeResults? GetResult()
    {
        foreach (ITask task in this.Tasks)
        {
            // The as cast gives null for a subtask with no exception or with another exception
            // type, and those are skipped.
            CommunicationException communicationException = task.Exception as CommunicationException;

            if (communicationException != null)
            {
                throw communicationException;
            }
        }

        if (State == TaskState.Failed)
        {
            var ex = this.GetFirstException();
            AssertNotNull(ex);
            throw ex;
        }
        else if (State != TaskState.Completed)
        {
            return null;
        }
        return new TrailerNodeResults(GetFoundNodes());
    }

    /// <summary>
    /// Runs under the set's lock, so concurrent calls cannot both pop the same task. Returns only
    /// nodes of read tasks that are done and not yet popped, or null when there are none.
    /// </summary>
    public override object? PopProgressItems()
    {
        using (Lock.EnterScope())
        {
            List<ITrailerNode> result = new();
            var tasks = TasksOfType<ReadDataToTrailerNodeTask>();
            foreach (ReadDataToTrailerNodeTask task in tasks)
            {
                if (!task.IsDone())
                {
                    continue;
                }
                if (_poppedTasks.Contains(task))
                {
                    continue;
                }
                var trailerNode = task.TrailerNode;
                result.Add(trailerNode);
                _poppedTasks.Add(task);
            }
            if (result.Count == 0)
            {
                return null;
            }
            return result;
        }
    }
}
