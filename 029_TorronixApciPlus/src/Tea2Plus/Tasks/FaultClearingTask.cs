/*
 * Clears the stored diagnostic trouble codes of one node as a sequential set of subtasks. In the
 * short form it runs only the physical clear. In the full form it first puts all units on the
 * broadcast address into extended session and turns DTC setting off. It then clears the DTCs, and
 * a cliff decides the rest of the sequence. That tail is an ECU reset, optionally a wait for the
 * unit to wake, and a return to default session. The subtasks are wrapped in shields, so GetResult
 * can later read each outcome and gather the negative responses from the functional requests.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class FaultClearingTask : SequentialTaskSet
    {
        private readonly IDiagnosticServices appLayer;
        private readonly ushort sa;
        private readonly Tea2PlusNode node;
        private readonly Dtc groupOfDtc;
        private readonly bool skipControlDtcAndReset;
        private readonly bool ecuAwakeDetectAfterReset;
        private readonly int priority;
        /// <summary>
        /// Expected number of subtasks in the sequence, counting the cliff, and used only for
        /// progress. It stays 1 in the short form, starts at 6 in the full form, and becomes 5 or 7
        /// once AddConclusion knows the tail.
        /// </summary>
        private int noOfTasks = 1;

        /// <summary>
        /// Shields not created in the chosen form stay null, which is why GetResult checks each for
        /// null.
        /// </summary>
        private Shield<ClearDiagnosticInformationTask> shieldedClearDtcTask;
        private Shield<DiagnosticSessionControlTask> shieldedExtendedSessionTask;
        private Shield<ControlDTCSettingTask> shieldedControlDtcOffTask;
        private Shield<DiagnosticSessionControlTask> shieldedDefaultSessionTask;
        private Shield<EcuResetTask> shieldedEcuResetTask;

        internal FaultClearingTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, Dtc groupOfDtc, bool skipControlDtcAndReset, bool ecuAwakeDetectAfterReset, int priority) : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.node = node;
            this.groupOfDtc = groupOfDtc;
            this.skipControlDtcAndReset = skipControlDtcAndReset;
            this.ecuAwakeDetectAfterReset = ecuAwakeDetectAfterReset;
            this.priority = priority;

            if (this.skipControlDtcAndReset)
            {
                shieldedClearDtcTask = new Shield<ClearDiagnosticInformationTask>(new ClearDiagnosticInformationTask(this.appLayer, this.sa, this.node.Id.PhysicalAddress, TAType.Physical, this.groupOfDtc, this.priority));
                Add(shieldedClearDtcTask);
            }
            else
            {
                noOfTasks = 6;

                // Negative responses from these shields are reported as completed, so the sequence
                // goes on past units that refuse the request.
                shieldedExtendedSessionTask = new Shield<DiagnosticSessionControlTask>(
                    new DiagnosticSessionControlTask(appLayer, sa, GetBroadcastAddress(), TAType.Functional, /*suppressPositiveResponse*/ false, SessionType.ExtendedDiagnosticSession, priority),
                    ReportFailedAsCompleted);
                Add(shieldedExtendedSessionTask);
                shieldedControlDtcOffTask = new Shield<ControlDTCSettingTask>(
                    new ControlDTCSettingTask(appLayer, new AI(sa, GetBroadcastAddress(), TAType.Functional) /*suppressPositiveResponse*/, false, DTCSettingType.Off, null, true, this.priority),
                    ReportFailedAsCompleted);
                Add(shieldedControlDtcOffTask);
                shieldedClearDtcTask = new Shield<ClearDiagnosticInformationTask>(
                    new ClearDiagnosticInformationTask(this.appLayer, this.sa, this.node.Id.PhysicalAddress, TAType.Physical, this.groupOfDtc, this.priority),
                    ReportFailedAsCompleted);
                Add(shieldedClearDtcTask);

                // Runs AddConclusion once the clear task is done, so the rest of the sequence
                // depends on its outcome.
                var cliff = new Cliff(shieldedClearDtcTask, AddConclusion);
                Add(cliff);
            }
        }

        private ushort GetBroadcastAddress()
        {
            // Looks up the broadcast address for the connection that this application layer uses.
            return ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer));
        }

        private bool ReportFailedAsCompleted(Task task)
        {
            // Only negative-response exceptions, single or collected, are tolerated. Timeouts and
            // other failures are not.
            return task.Exception is Iso14229NegativeResponseExceptions || task.Exception is Iso14229NegativeResponseException;
        }

        private void AddConclusion()
        {
            // The reset and the wake detection are added only when the clear succeeded. The count
            // then becomes 6: the 3 shields, the cliff, the reset and the default session, or 7
            // with the wake detection.
            if (shieldedClearDtcTask.Shielded.Exception == null)
            {
                shieldedEcuResetTask = new Shield<EcuResetTask>(new EcuResetTask(appLayer, sa, node.Id.PhysicalAddress,
                    TAType.Physical, /*suppressPositiveResponse*/ false, (byte)(ECUResetSubfunction.KeyOffOnReset), priority));
                Add(shieldedEcuResetTask);

                if (ecuAwakeDetectAfterReset)
                {
                    noOfTasks = 7;

                    // Waits for the unit to respond again, up to the key off/on reset time from
                    // the node configuration.
                    var shieldedSingleEcuAwakeDetectTask = new Shield<SingleEcuAwakeDetectTask>(new SingleEcuAwakeDetectTask(appLayer, sa, node.Id.PhysicalAddress, Priority, node.MaximumResetTimes.MaximumKeyOffOnResetTime));
                    Add(shieldedSingleEcuAwakeDetectTask);
                }
            }
            else
            {
                // Without a reset, only the default session follows the cliff, giving 3 shields
                // plus the cliff plus 1 task, which is 5.
                noOfTasks = 5;
            }

            // Default session is requested on every path after the clear, whether it succeeded or
            // not, to end the extended session.
            shieldedDefaultSessionTask = new Shield<DiagnosticSessionControlTask>(
                new DiagnosticSessionControlTask(appLayer, sa, GetBroadcastAddress(), TAType.Functional, /*suppressPositiveResponse*/ false, SessionType.DefaultSession, priority));
            Add(shieldedDefaultSessionTask);
        }

        /// <summary>
        /// Get an progress object
        /// </summary>
        /// <returns>An progress object</returns>
        /// \brief Returns an object of current progress.
        /// \returns An progress object
        public override Progress GetProgress()
        {
            if (State == TaskState.Completed) return new Progress(100);

            return GetParallelProgress();
        }

        /// <summary>
        /// Calculates the progress from the number of done and busy sub tasks.
        /// </summary>
        /// <returns>An progress object</returns>
        private Progress GetParallelProgress()
        {
            // Guards against division by zero in the percentage below.
            if (noOfTasks == 0) return new Progress(100);

            int doneTasks = 0;
            int busyTasks = 0;
            foreach (ITask task in Tasks)
            {
                TaskState taskState = task.State;
                if (TaskBase.IsDone(taskState))
                {
                    doneTasks++;
                }
                else if (taskState == TaskState.Busy)
                {
                    busyTasks++;
                }
            }

            // A finished subtask counts two points and a busy one counts one. For example, with
            // noOfTasks 6, 3 done and 1 busy, the weight is 7, and 100 * 7 / 12 gives 58 by
            // integer division.
            int weightedTasks = 2 * doneTasks + busyTasks;
            return new Progress(100 * weightedTasks / (2 * noOfTasks));
        }

        /// <summary>
        /// Get the result from the task. 
        /// </summary>
        /// <returns>An instance of FaultClearingResults containing negative confirms from functional requests as NegativeResponses</returns>
        /// <exception cref="CommunicationTimeoutException"></exception>
        /// <exception cref="Iso14229NegativeResponseException"></exception>
        /// \brief Returns the result from the task.
        /// \returns An FaultClearingResults
        /// \exception CommunicationTimeoutException
        /// \exception Iso14229NegativeResponseException
        internal FaultClearingResults GetResult()
        {
            if (State == TaskState.Failed)
            {
                // A failed set throws the first subtask exception instead of returning a result.
                throw GetFirstException();
            }

            var faultClearingResultList = new List<FaultClearingResult>();
            var exceptionsFromFunctional = new Iso14229NegativeResponseExceptions();
            // Negative responses from finished functional requests are merged into one list and
            // reported alongside the clear result, not as failures.
            if (shieldedExtendedSessionTask != null && shieldedExtendedSessionTask.IsDone()
                                                    && shieldedExtendedSessionTask.Shielded.Exception != null)
            {
                if (shieldedExtendedSessionTask.Shielded.Exception is Iso14229NegativeResponseExceptions exceptions)
                    exceptionsFromFunctional.negativeResponse.AddRange(exceptions.NegativeResponses);
            }

            if (shieldedControlDtcOffTask != null && shieldedControlDtcOffTask.IsDone()
                                                  && shieldedControlDtcOffTask.Shielded.Exception != null)
            {
                if (shieldedControlDtcOffTask.Shielded.Exception is Iso14229NegativeResponseExceptions exceptions)
                    exceptionsFromFunctional.negativeResponse.AddRange(exceptions.NegativeResponses);
            }

            if (shieldedEcuResetTask != null && shieldedEcuResetTask.IsDone() && shieldedEcuResetTask.Shielded.Exception != null)
            {
                // The reset is a single physical request, so a single negative response is added,
                // not a list.
                if (shieldedEcuResetTask.Shielded.Exception is Iso14229NegativeResponseException exception)
                    exceptionsFromFunctional.negativeResponse.Add(exception);
            }

            if (shieldedDefaultSessionTask != null && shieldedDefaultSessionTask.IsDone() && shieldedDefaultSessionTask.Shielded.Exception != null)
            {
                if (shieldedDefaultSessionTask.Shielded.Exception is Iso14229NegativeResponseExceptions exceptions)
                    exceptionsFromFunctional.negativeResponse.AddRange(exceptions.NegativeResponses);
            }

            // The result carries the clear shield's own exception. The collected negative
            // responses are attached only when at least one exists.
            FaultClearingResult faultClearingResult = new FaultClearingResult(node.Id, shieldedClearDtcTask.Exception);
            if (exceptionsFromFunctional.NegativeResponses.Count > 0) faultClearingResult.NegativeResponses = exceptionsFromFunctional;
            faultClearingResultList.Add(faultClearingResult);

            return new FaultClearingResults(faultClearingResultList);
        }
    }
}
