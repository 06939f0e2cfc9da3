/*
 * Asks either one node or the whole bus how many DTCs match a status mask. The constructor picks
 * the path by whether a node is given. With a node, it adds one NodeFaultCountRequestTask. Without
 * one, it adds a functionally addressed report-by-status-mask request sent to the broadcast
 * address. The same null check on node then drives GetResult, PopProgressItems and the progress
 * calculation. Functional progress is estimated from the time since the first Execute, measured
 * against the P2Client timing. Physical progress is counted from the state of the subtasks.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.Iso14229;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using Driver = Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;


namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class FaultCountRequestTask : SequentialTaskSet
    {
        private Tea2PlusNode node;
        /// <summary>
        /// This guard makes sure only the first Execute records startTime, so later calls do not
        /// restart the clock used by the functional progress estimate.
        /// </summary>
        private bool isFirstCall = true;
        private DateTime startTime;
        /// <summary>
        /// Read once at construction. Only P2Client is used, as the expected length of a functional
        /// request.
        /// </summary>
        private TimingParameters timingParameters;
        
        internal FaultCountRequestTask(
            IDiagnosticServices appLayer,
            ushort sa,
            Tea2PlusNode node,
            DtcStatusByteMaskFilter filter,
            int priority
            )
            : base(priority)
        {
            timingParameters = appLayer.GetTiming();

            this.node = node;

            // A null node means functional addressing: one request reaches every listening node,
            // and the replies carry their own node ids.
            if (node != null)
            {
                CreateNodeFaultCountRequestTask(appLayer, sa, node.Id, filter);
            }
            else
            {
                CreateFunctionallyAddressedTask(appLayer, sa, filter);
            }
        }

        private void CreateNodeFaultCountRequestTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNodeId nodeId, DtcStatusByteMaskFilter filter)
        {
            var task = new NodeFaultCountRequestTask(appLayer, sa, nodeId, filter, Priority);
            Add(task);
        }

        private void CreateFunctionallyAddressedTask(IDiagnosticServices appLayer, ushort sa, DtcStatusByteMaskFilter filter)
        {
            // The target address is the broadcast address mapped from the connection behind this
            // application layer.
            ushort ta = ConnectionToAddress<BroadcastAddress>.Instance.Get(Driver.Tea2PlusContext.CommunicationBroker.GetConnection(appLayer));
            // Only the filter's status mask is sent. Functional addressing lets every matching
            // node answer this one request.
            CreateReportNumberOfDtcByStatusMask(appLayer, sa, ta, TAType.Functional, filter.DtcStatusByteMask);
        }


        private void CreateReportNumberOfDtcByStatusMask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, DtcStatusByte statusMask)
        {
            var task = new ReportNumberOfDtcByStatusMask(appLayer, sa, ta, taType, statusMask, Priority);

            Add(task);
        }

        public override void Execute()
        {
            if (isFirstCall)
            {
                startTime = DateTime.Now;
                isFirstCall = false;
            }
            base.Execute();
        }

        /// <summary>
        /// Builds the full result without draining anything. Physical mode lets each node task
        /// append its counts to the shared list. Functional mode turns each report entry into a
        /// count keyed by the replying node's id. Subtasks of any other type are skipped.
        /// </summary>
        public FaultCountResults GetResult()
        {
            IList<Tea2PlusFaultCount> faultCounts = new List<Tea2PlusFaultCount>();
            foreach (ITask task in Tasks)
            {
                if (node != null)
                {
                    var singleNodeTask = task as NodeFaultCountRequestTask;
                    if (singleNodeTask != null)
                    {
                        singleNodeTask.GetFaultCounts(faultCounts);
                    }
                }
                else 
                {
                    var reportTask = task as ReportNumberOfDtcTask;
                    if (reportTask != null)
                    {
                        // A fresh list is handed to GetEntries, which fills it, so repeated
                        // GetResult calls do not consume the entries.
                        IList<ReportNumberOfDtcTask.Entry> reportResults = new List<ReportNumberOfDtcTask.Entry>();
                        reportTask.GetEntries(reportResults);
                        if (reportResults != null)
                        {
                            foreach (ReportNumberOfDtcTask.Entry entry in reportResults)
                            {
                                var faultCount = new Tea2PlusFaultCount(entry.nodeId, entry.dtcCount);
                                faultCounts.Add(faultCount);
                            }
                        }
                    }
                }
            }
            return new FaultCountResults(faultCounts);
        }

        public override Progress GetProgress()
        {
            // A completed task always reports 100, whichever addressing mode was used.
            if (State == TaskState.Completed)
            {
                return new Progress(100);
            }

            if (node == null)
            {
                return GetFunctionalProgress();
            }
            else
            {
                return GetPhysicalProgress();
            }
        }

        private Progress GetFunctionalProgress()
        {
            // For example, with a P2Client of 50 ms and 20 ms elapsed, this gives 100 * 20 / 50 =
            // 40. Once the elapsed time reaches P2Client, progress holds at 99 until the task
            // completes.
            long finalWaitTime = timingParameters.P2Client;
            DateTime now = DateTime.Now;
            TimeSpan time = now - startTime;
            long waitTime = (long)time.TotalMilliseconds;

            if (waitTime < finalWaitTime)
            {
                return new Progress((int)((100 * waitTime) / finalWaitTime));
            }
            else
            {
                return new Progress(99);
            }
        }

        private Progress GetPhysicalProgress()
        {
            // With no subtasks there is nothing to wait for, and this also avoids dividing by zero
            // below.
            int nrOfTasks = this.Tasks.Count;
            if (nrOfTasks == 0)
            {
                return new Progress(100);
            }

            int nrOfCompleteTasks = 0;
            TaskState state = TaskState.Completed;
            // Counts the completed subtasks in order and stops at the first one that is not
            // complete, keeping its state. Subtasks after it are not counted.
            foreach (var task in this.Tasks)
            {
                if (task.State == TaskState.Completed)
                {
                    nrOfCompleteTasks++;
                }
                else
                {
                    state = task.State;
                    break;
                }
            }

            //Add 1 tick if a task is executing.
            int scaledTick = 2 * nrOfCompleteTasks;
            // Each subtask is worth two ticks, and a busy one earns half its share.
            if (state == TaskState.Busy)
            {
                scaledTick++;
            }

            // For example, with 3 subtasks, 1 completed and the second Busy: scaledTick = 3, so
            // the progress is 100 * 3 / 6 = 50.
            return new Progress(100 * scaledTick / (2 * nrOfTasks));
        }
        
        /// <summary>
        /// Drains the counts that became available since the last call, using PopEntries for report
        /// tasks and the node task's own pop. It returns null rather than an empty list when
        /// nothing new arrived.
        /// </summary>
        public override object PopProgressItems()
        {
            IList<IFaultCount> faultCounts = new List<IFaultCount>();
            foreach (var task in this.Tasks)
            {
                if (node != null)
                {
                    var singleNodeTask = task as NodeFaultCountRequestTask;
                    if (singleNodeTask != null)
                    {
                        IList<IFaultCount> partialFaultCounts = singleNodeTask.PopProgressItems() as IList<IFaultCount>;
                        if (partialFaultCounts != null)
                        {
                            foreach (IFaultCount partialFaultCount in partialFaultCounts)
                            {
                                faultCounts.Add(partialFaultCount);
                            }
                        }
                    }
                }
                else
                {
                    var reportTask = task as ReportNumberOfDtcTask;
                    if (reportTask != null)
                    {
                        // Unlike GetEntries in GetResult, this pops the entries, so each one is
                        // reported once across successive calls.
                        IList<ReportNumberOfDtcTask.Entry> reportResults = reportTask.PopEntries();
                        if (reportResults != null)
                        {
                            foreach (ReportNumberOfDtcTask.Entry entry in reportResults)
                            {
                                var faultCount = new Tea2PlusFaultCount(entry.nodeId, entry.dtcCount);
                                faultCounts.Add(faultCount);
                            }
                        }
                    }
                }
            }
            if (faultCounts.Count > 0)
            {
                return faultCounts;
            }
            return null;
        }
    }
}
