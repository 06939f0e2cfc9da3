/*
 * Groups one programming subtask per node into a parallel task set and folds their state back for
 * the caller. Each node task added through Add gets the same request, target bus speed, sequence
 * control and programming helpers, and differs only in node, package and security data. Progress,
 * progress items, results and time estimates are worked out by walking the subtasks on each call.
 * The only per-call state kept here is the last reported progress.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using static Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusSoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ProgrammingStepTask : ParallelTaskSet
{
    /// <summary>
    /// Highest progress reported so far, in basis points; GetProgress keeps the value it returns
    /// from falling below this.
    /// </summary>
    private int reportedProgress;

    private readonly Tea2PlusSoftwareDownloadRequest tea2PlusSoftwareDownloadRequest;
    private readonly BaudrateIdentifier targetBusSpeed;
    private readonly ISequenceControl sequenceControl;
    private readonly PreProgramming preProgramming;
    private readonly Programming programming;
    private readonly ProgrammingManager programmingManager;

    internal ProgrammingStepTask(
        Tea2PlusSoftwareDownloadRequest req,
        BaudrateIdentifier targetBusSpeed,
        ISequenceControl sequenceControl,
        PreProgramming preProgramming,
        Programming programming,
        ProgrammingManager programmingManager) : base(req.Priority)
    {
        this.tea2PlusSoftwareDownloadRequest = req;
        // Inherited flag copied from the request; GetResult reads it to decide whether unfinished
        // nodes are marked aborted after the set fails.
        failOnSingleFail = req.AbortOnNodeError;
        this.targetBusSpeed = targetBusSpeed;
        this.sequenceControl = sequenceControl;
        this.preProgramming = preProgramming;
        this.programming = programming;
        this.programmingManager = programmingManager;
    }

    internal void Add(
        Tea2PlusNode node,
        IProgrammingPackage package,
        ISecurityData securityData)
    {
        NodeProgrammingTask nodeProgrammingTask = new(
            tea2PlusSoftwareDownloadRequest,
            securityData,
            node,
            package,
            targetBusSpeed,
            sequenceControl,
            preProgramming,
            programming,
            programmingManager);

        Add(nodeProgrammingTask);
    }

    public override Progress GetProgress()
    {
        // Starts at 10000 basis points (complete), so the slowest subtask sets the value, and with
        // no subtasks the result stays 10000. Example: subtasks at 4000 and 7000 give 4000, and if
        // the minimum later reads 3500 the reported value stays 4000.
        int feedback = 10000;
        var subtasks = Tasks;
        foreach (var task in subtasks)
        {
            var subTaskProgress = task.GetProgress();
            if (subTaskProgress.BasisPoints < feedback)
            {
                feedback = subTaskProgress.BasisPoints;
            }
        }

        // The reported progress never decreases
        reportedProgress = (feedback > reportedProgress) ? feedback : reportedProgress;

        // Always report progress as incomplete
        return new Progress(reportedProgress, true);
    }

    public override object? PopProgressItems()
    {
        IList<ISoftwareDownloadNodeProgress> nodeProgress = new List<ISoftwareDownloadNodeProgress>();
        var subtasks = Tasks;
        foreach (var task in subtasks)
        {
            // Items of any other type returned by a subtask are dropped here.
            if (task.PopProgressItems() is ISoftwareDownloadNodeProgress progress)
            {
                nodeProgress.Add(progress);
            }
        }

        // Returns null rather than an empty list when no subtask produced node progress.
        if (nodeProgress.Count > 0)
        {
            return nodeProgress;
        }
        else
        {
            return null;
        }
    }

    internal NodableDictionary<SoftwareDownloadNodeResult> GetResult()
    {
        NodableDictionary<SoftwareDownloadNodeResult> results = new();
        // Aborted marking applies only when the whole set failed and the request asked to abort on
        // a node error; nodes that finished keep their own result.
        bool taskAborted = (State == TaskState.Failed);

        foreach (var task in Tasks)
        {
            if (task is NodeProgrammingTask nodeProgrammingTask)
            {
                var nodeResults = nodeProgrammingTask.GetResult();
                results.Add(nodeResults);

                if (taskAborted && failOnSingleFail && nodeProgrammingTask.IsDone() == false)
                {
                    nodeResults.SetAborted();
                }
            }
        }
        return results;
    }

    public uint EstimateTimeMs()
    {
        uint time = 0;
        // Takes the longest single node estimate rather than a sum: estimates of 3000 and 5000 ms
        // give 5000, and no node tasks give 0.
        var tasks = TasksOfType<NodeProgrammingTask>();
        foreach (var task in tasks)
        {
            uint taskEstimateMs = task.EstimateTimeMs();
            if (taskEstimateMs > time)
            {
                time = taskEstimateMs;
            }
        }
        return time;
    }
}
