/*
 * Chains ECU reset, bus speed restore, wake-up detection and a return to the default session. The
 * constructor queues only the deferred reset set and a Cliff. When the Cliff runs,
 * ContinueAfterReset appends the remaining tasks in this order: a bus speed change if needed,
 * awake detection for the completed resets, then a functional default-session request. Exceptions
 * and the statistics properties collect results from whichever of these tasks were created.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
    using Torronix.ApciPlus.Architecture.Entities;
    using Torronix.ApciPlus.Architecture.Tasks;
    using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
    using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
    using static Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusSoftwareDownload;
    using Torronix.ApciPlus.Tea2Plus.Entities;
    using Torronix.ApciPlus.Tea2Plus.Statistics;
    using Torronix.ApciPlus.Utilities;

    /// <summary>
    /// Will execute the different stages of a software update as one sequence.
    /// </summary>
    internal class SwdlResetAndDetectTask : SequentialTaskSet
    {
        private readonly SwdlMultipleResetTask swdlMultipleResetTask;
        private DiagnosticSessionControlTask diagnosticSessionControlTask;
        private MultipleEcuAwakeDetectTask multipleEcuAwakeDetectTest;
        private BaudrateIdentifier defaultBaudrate;
        private IDiagnosticServices appLayer;
        private ProgrammingSpecification specification;
        private ushort sa;

        internal SwdlResetAndDetectTask(
            IDiagnosticServices appLayer,
            bool continueOnError,
            ushort sa,
            int priority,
            ProgrammingSpecification specification,
            BaudrateIdentifier defaultBaudrate,
            Programming programming,
            ProgrammingManager programmingManager)
            : base(priority)
        {
            this.defaultBaudrate = defaultBaudrate;
            this.appLayer = appLayer;
            this.specification = specification;
            this.sa = sa;

            this.swdlMultipleResetTask = new SwdlMultipleResetTask(appLayer, sa, priority, programmingManager, defaultBaudrate, programming);
            this.Add(this.swdlMultipleResetTask);

            // The lambda captures continueOnError, so the choice is applied after the resets
            // finish, not at construction.
            this.Add(new Cliff(this, () =>
            {
                this.ContinueAfterReset(continueOnError);
            }));
        }

        private void ContinueAfterReset(bool continueOnError)
        {
            // Runs first, so any bus speed change is queued ahead of the detection task.
            this.EnsureDefaultBusSpeed(out bool isBusSpeedAlreadyAtDefault);

            Dictionary<INode, IProgrammingPackage> packages = new Dictionary<INode, IProgrammingPackage>();
            foreach (var resetTask in this.swdlMultipleResetTask.ResetTasks)
            {
                // Only ECUs whose reset completed are handed to detection; failed resets surface
                // through the reset task's Exceptions.
                if (resetTask.State == TaskState.Completed)
                {
                    var toSearch = resetTask;
                    // Matches a package node to the reset target by physical address. Single
                    // throws if no package or more than one matches, and the cast requires
                    // Tea2PlusNode keys.
                    var kvp = this.specification.Packages.Single(n => ((Tea2PlusNode)n.Key).Id.PhysicalAddress == toSearch.TA);
                    packages.Add(kvp.Key, kvp.Value);
                }
            }

            // Detect is not completely safe when using this continue on error. Esp. when there are not enough resources.
            this.multipleEcuAwakeDetectTest = new MultipleEcuAwakeDetectTask(this.appLayer, this.sa, this.Priority, packages);
            this.Add(this.multipleEcuAwakeDetectTest);

            // The default-session request is added only when no bus speed change was queued;
            // otherwise this sequence sends none.
            if (isBusSpeedAlreadyAtDefault)
            {
                this.diagnosticSessionControlTask = new DiagnosticSessionControlTask(this.appLayer, this.sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(this.appLayer)), TAType.Functional, true, SessionType.DefaultSession, this.Priority);
                if (continueOnError)
                {
                    // With continueOnError, the request runs inside a Shield so its failure is
                    // contained, while its own Exception is still collected by Exceptions.
                    this.Add(new Shield<DiagnosticSessionControlTask>(this.diagnosticSessionControlTask));
                }
                else
                {
                    this.Add(this.diagnosticSessionControlTask);
                }
            }
        }

        private void EnsureDefaultBusSpeed(out bool isBusSpeedAlreadyAtDefault)
        {
            isBusSpeedAlreadyAtDefault = true;
            // Compares the connection's current speed identifier with the default. On a
            // difference, it queues a ChangeConnectionBusSpeedTask on this sequence and reports
            // false.
            if (ServiceTask.GetCurrentBusSpeedIdentifier(this.appLayer) != this.defaultBaudrate)
            {
                var connection = Tea2PlusContext.CommunicationBroker.GetConnection(this.appLayer);
                this.Add(new ChangeConnectionBusSpeedTask(connection, this.defaultBaudrate, this.Priority));

                isBusSpeedAlreadyAtDefault = false;
            }
        }

        public IEnumerable<Exception> Exceptions
        {
            get
            {
                // Always returns a list, empty when nothing failed; parts that report null or were
                // never created are skipped.
                List<Exception> exceptions = new List<Exception>();
                if (this.swdlMultipleResetTask.Exceptions != null)
                {
                    exceptions.AddRange(this.swdlMultipleResetTask.Exceptions);
                }

                if (this.multipleEcuAwakeDetectTest != null && this.multipleEcuAwakeDetectTest.Exceptions != null)
                {
                    exceptions.AddRange(this.multipleEcuAwakeDetectTest.Exceptions);
                }

                if (this.diagnosticSessionControlTask != null && this.diagnosticSessionControlTask.Exception != null)
                {
                    exceptions.Add(this.diagnosticSessionControlTask.Exception);
                }

                return exceptions;
            }
        }

        public Dictionary<string, EcuResetStatistics> EcuResetStatistics => this.swdlMultipleResetTask.Statistics;

        /// <summary>
        /// Null until ContinueAfterReset has created the detection task. The session-control ticks
        /// below read 0 in that case or when no session request was added.
        /// </summary>
        public Dictionary<string, EcuAwakeStatistics> EcuAwakeStatistics => this.multipleEcuAwakeDetectTest?.Statistics;

        public long DiganosticSessionControlStatistics => this.diagnosticSessionControlTask?.MeasuredTicks ?? 0;
    }
}
