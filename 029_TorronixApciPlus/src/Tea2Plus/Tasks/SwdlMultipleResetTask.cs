/*
 * Defers building the parallel reset set until execution. Its only initial child is a Cliff whose
 * Initiate reads the ProgrammingManager's node list at that moment, so nodes added after
 * construction are still reset. Until Initiate runs, the accessors return an empty reset list, an
 * empty statistics dictionary and null exceptions.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using System;
    using System.Collections.Generic;
    using Torronix.ApciPlus.Architecture.Tasks;
    using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
    using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
    using static Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusSoftwareDownload;
    using Torronix.ApciPlus.Tea2Plus.Statistics;

    /// <summary>
    /// Wrapper class around the actual task, which will only be created when it is needed.
    /// </summary>
    internal class SwdlMultipleResetTask: SequentialTaskSet
    {
        private readonly IDiagnosticServices appLayer;
        private readonly ushort sa;
        private readonly ProgrammingManager programmingManager;
        private readonly BaudrateIdentifier defaultBaudrate;
        private readonly Programming programming;

        /// <summary>
        /// Null until Initiate runs; every accessor below tolerates that.
        /// </summary>
        private SwdlActualMultipleResetTask actualTask;

        internal SwdlMultipleResetTask(
            IDiagnosticServices appLayer,
            ushort sa,
            int priority,
            ProgrammingManager programmingManager,
            BaudrateIdentifier defaultBaudrate,
            Programming programming)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.programmingManager = programmingManager;
            this.defaultBaudrate = defaultBaudrate;
            this.programming = programming;
            this.Add(new Cliff(this, this.Initiate));
        }

        private void Initiate()
        {
            // GetProgrammedNodes is read here rather than in the constructor, and the new set
            // inherits this wrapper's priority.
            this.actualTask = new SwdlActualMultipleResetTask(this.appLayer, this.sa, this.Priority, this.programmingManager.GetProgrammedNodes(), this.defaultBaudrate, this.programming);
            // Appended behind the Cliff, so this sequential set runs it after Initiate.
            this.Add(this.actualTask);
        }

        public IEnumerable<SwdlResetTask> ResetTasks => this.actualTask?.ResetTasks ?? new List<SwdlResetTask>();

        public List<Exception> Exceptions => this.actualTask?.Exceptions;

        /// <summary>
        /// The statistics of the ResetTask.
        /// </summary>
        /// <returns>The statistics.</returns>
        internal Dictionary<string, EcuResetStatistics> Statistics => this.actualTask?.Statistics ?? new Dictionary<string, EcuResetStatistics>();
    }
}
