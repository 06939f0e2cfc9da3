/*
 * Runs one architecture scan, parallel or sequential depending on the execution mode, as a
 * sequential task set. For an IDoipAdapter it adds a shielded ISO 13400 check, followed by a Cliff
 * that is given EvaluateCheckIso13400Result. When that evaluation finds no DoIP support on a NIC
 * adapter that lists the Ethernet protocol, it adds a shielded SOVD detection task. Progress and
 * results come from whichever scan variant was added, and GetResult then merges the ISO 13400 and
 * SOVD outcomes into those results.
 */
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.GenericRp1210;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Tools
{
    internal class ArchitectureRequestTask :SequentialTaskSet
    {
        /// <summary>
        /// The unwrapped task is kept so that GetResult can read its Exception and
        /// DoipConfiguration. It is null when the adapter is not an IDoipAdapter.
        /// </summary>
        private readonly CheckIso13400ArchitectureTask? iso13400Task;
        private readonly Shield<CheckIso13400ArchitectureTask>? shieldedIso13400Task;
        /// <summary>
        /// These are set only by EvaluateCheckIso13400Result, and stay null unless DoIP was found
        /// unsupported on a matching NIC adapter.
        /// </summary>
        private DetectSovdArchitectureTask? detectSovdArchitectureTask;
        private Shield<DetectSovdArchitectureTask>? shieldedDetectSovdArchitectureTask;
        private readonly IAdapter adapter;
        private readonly int priority;
        /// <summary>
        /// Remains false until the ISO 13400 check has been evaluated. ShouldAssignIso13400Result
        /// reads it for RP1210 adapters.
        /// </summary>
        private bool supportsDoip;


        public ArchitectureRequestTask(IAdapter adapter, ushort sa, int priority, TimingParameters timingParameters,
            IEnumerable<uint> canIds, ArchitectureRequestProperties properties, bool autoBaude, TaskExecutionMode executionMode,
            bool detectOnDifferentPinConfiguration) : base(priority)
        {
            this.adapter = adapter;
            this.priority = priority;
            ITask task;
            // Exactly one scan variant is added, which is what lets the SingleOrDefault lookups
            // below succeed.
            if (executionMode == TaskExecutionMode.Parallel)
                task = new ArchitectureRequestTaskParallel(adapter, sa, priority, timingParameters, canIds, properties, autoBaude, detectOnDifferentPinConfiguration);
            else
                task = new ArchitectureRequestTaskSequence(adapter, sa, priority, timingParameters, canIds, properties, autoBaude, detectOnDifferentPinConfiguration);
            Add(task);
            if (adapter is IDoipAdapter doipAdapter)
            {
                iso13400Task = new CheckIso13400ArchitectureTask(doipAdapter, priority);
                shieldedIso13400Task = new Shield<CheckIso13400ArchitectureTask>(iso13400Task);
                Add(shieldedIso13400Task);
                // Added in this order so the ISO 13400 check comes after the scan and the Cliff
                // after the check.
                Add(new Cliff<Shield<CheckIso13400ArchitectureTask>>(shieldedIso13400Task, EvaluateCheckIso13400Result));
            }
        }

        private void EvaluateCheckIso13400Result(Shield<CheckIso13400ArchitectureTask> checkIso13400Task)
        {
            // SOVD detection is considered only when DoIP is not supported.
            supportsDoip = checkIso13400Task.Shielded.SupportsDoip;
            if (!supportsDoip)
            {
                if (adapter is INicAdapter nicAdapter && adapter.Protocols.Contains(EthernetProtocol.Protocol))
                {
                    detectSovdArchitectureTask = new DetectSovdArchitectureTask(nicAdapter, priority);
                    shieldedDetectSovdArchitectureTask = new Shield<DetectSovdArchitectureTask>(detectSovdArchitectureTask);
                    Add(shieldedDetectSovdArchitectureTask);
                }
            }
        }

        /// <summary>
        /// Prefers the parallel scan and falls back to the sequential one. Returns null if neither
        /// is present.
        /// </summary>
        public override Progress? GetProgress() {
            var paralell = this.TasksOfType<ArchitectureRequestTaskParallel>().SingleOrDefault();
            if (paralell != null)
                return paralell.GetProgress();
            var sequence = this.TasksOfType<ArchitectureRequestTaskSequence>().SingleOrDefault();
            return sequence?.GetProgress();
        }

        public override object?       PopProgressItems()
        {
            var paralell = this.TasksOfType<ArchitectureRequestTaskParallel>().SingleOrDefault();
            if (paralell != null)
                return paralell.PopProgressItems();
            var sequence = this.TasksOfType<ArchitectureRequestTaskSequence>().SingleOrDefault();
            return sequence?.PopProgressItems();
        }

        /// <summary>
        /// ISO 13400 and SOVD outcomes are merged only when the scan produced results. With null
        /// scan results, both are dropped.
        /// </summary>
        public ArchitectureResults? GetResult()
        {
            var paralell = this.TasksOfType<ArchitectureRequestTaskParallel>().SingleOrDefault();
            ArchitectureResults? results = null;
            if (paralell != null)
                results = paralell.GetResult();
            else
            {
                var sequence = this.TasksOfType<ArchitectureRequestTaskSequence>().SingleOrDefault();
                results = sequence?.GetResult();
            }
            if (results != null)
            {
                AssignIso13400Result(results);
                AssignSovdResult(results);
            }
            return results;
        }

        private void AssignIso13400Result(ArchitectureResults results)
        {
            // Skipped when there is no DoIP task or when it recorded an exception, leaving
            // Iso13400Result as the scan set it.
            if (iso13400Task != null && iso13400Task.Exception == null)
            {
                if (ShouldAssignIso13400Result())
                {
                    Iso13400Result? iso13400Result = null;
                    var configuration = iso13400Task.DoipConfiguration;
                    // Configurations A and B map to the matching result. Any other configuration
                    // assigns null, clearing an earlier value.
                    if (configuration == DoipConfiguration.EthernetConfigurationA)
                        iso13400Result = new Iso13400Result(Iso13400Result.EthernetConfiguration.A);
                    else if (configuration == DoipConfiguration.EthernetConfigurationB)
                        iso13400Result = new Iso13400Result(Iso13400Result.EthernetConfiguration.B);
                    results.Iso13400Result = iso13400Result;
                }
            }
        }

        /// <summary>
        /// Only a GenericRp1210Adapter is held back, and only until DoIP support is confirmed.
        /// Every other adapter type always gets the result.
        /// </summary>
        private bool ShouldAssignIso13400Result()
        {
            return !(adapter is GenericRp1210Adapter) || supportsDoip;
        }

        private void AssignSovdResult(ArchitectureResults results)
        {
            // A SOVD result is recorded only if the detection task ran and produced Parameters.
            if (detectSovdArchitectureTask?.Parameters != null)
                results.SovdResult = new SovdResult(detectSovdArchitectureTask.Parameters);
        }
    }
}
