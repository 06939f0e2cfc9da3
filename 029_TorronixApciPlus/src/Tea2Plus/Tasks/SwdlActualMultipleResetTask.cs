/*
 * Runs one SwdlResetTask per given node in parallel, addressing each by the node's physical
 * address. It exposes their outcomes as the failed tasks' exceptions and as per-ECU reset
 * statistics keyed by target address.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Torronix.ApciPlus.Architecture.Tasks;
    using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
    using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
    using static Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusSoftwareDownload;
    using Torronix.ApciPlus.Tea2Plus.Entities;
    using Torronix.ApciPlus.Tea2Plus.Statistics;

    internal class SwdlActualMultipleResetTask : ParallelTaskSet
    {
        /// <summary>
        /// Task to reset the given ECUs in parallel.
        /// </summary>
        /// <param name="appLayer">The application layer.</param>
        /// <param name="sa">The source address.</param>
        /// <param name="priority">Task priority</param>
        /// <param name="nodes">The ECUs to reset.</param>
        /// <param name="defaultBaudrate">the default baudrate</param>
        /// <param name="programming">programming.</param>
        internal SwdlActualMultipleResetTask(
            IDiagnosticServices appLayer,
            ushort sa,
            int priority,
            IEnumerable<Tea2PlusNode> nodes,
            BaudrateIdentifier defaultBaudrate,
            Programming programming)
            : base(priority)
        {
            // Set to false before any child is added; per-ECU failures are read from child states
            // through Exceptions.
            this.failOnSingleFail = false;
            foreach (var node in nodes)
            {
                base.Add(new SwdlResetTask(appLayer, sa, node.Id.PhysicalAddress, defaultBaudrate, programming, priority));
            }
        }

        /// <summary>
        /// Cast throws if a child is not a SwdlResetTask; the constructor adds only those.
        /// </summary>
        public IEnumerable<SwdlResetTask> ResetTasks => base.Tasks.Cast<SwdlResetTask>();

        public List<Exception> Exceptions
        {
            get
            {
                List<Exception> exceptions = (from t in this.Tasks
                                              where t.State == TaskState.Failed
                                              select (t.Exception)).ToList();
                // Returns null, not an empty list, when no child failed, so callers must check for
                // null.
                if (exceptions.Count == 0)
                {
                    return null;
                }
                else
                {
                    return exceptions;
                }
            }
        }

        /// <summary>
        /// The statistics of the ResetTask.
        /// </summary>
        /// <returns>The statistics.</returns>
        internal Dictionary<string, EcuResetStatistics> Statistics
        {
            get
            {
                // Keys use at least two uppercase hex digits, e.g. TA 0x1A gives "1A" and 0x7
                // gives "07". ToDictionary throws if two tasks share a TA.
                return this.Tasks.Cast<SwdlResetTask>().ToDictionary(task => string.Format("{0:X2}", task.TA), task => task.Statistics);
            }
        }
    }
}
