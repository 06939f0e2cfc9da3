/*
 * Runs a CAN protocol scan and a J1587 scan as children of one task set and merges what they find
 * into an ArchitectureResults. The constructor builds and adds both children, wrapping the J1587
 * one in Background. It keeps every argument because GetResult may need them later to build a
 * further child. GetResult is reached through PopProgressItems and rethrows any child exception
 * before it reads results. With detectOnDifferentPinConfiguration set, one call can add a
 * channel-2 CAN scan, and a later call merges that scan's results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Tools
{
    internal class ArchitectureRequestTaskParallel : AllFinishParallelTaskSet
    {
        private CheckForCanBasedProtocolsTask checkForCanBasedProtocolsTask;
        private CheckArchitecture1587Task checkArchitecture1587Task;
        private Background<CheckArchitecture1587Task> j1587BackgroundTask;
        private TaskSet checkCanBasedProtocolsOn1587PinConfigurationTask;

        private bool detectOnDifferentPinConfiguration;
        private ushort sa;
        private TimingParameters timingParameters;
        private IEnumerable<uint> canIds;
        private bool autoBaude;
        private int priority;
        private ArchitectureRequestProperties properties;
        /// <summary>
        /// Null when the IAdapter passed in is not an Rp1210Adapter. Only the channel-2 scan built
        /// in GetResult receives this field; the first two children get the original adapter.
        /// </summary>
        private Rp1210Adapter adapter;

        internal ArchitectureRequestTaskParallel(IAdapter adapter, ushort sa, int priority, TimingParameters timingParameters, IEnumerable<uint> canIds, ArchitectureRequestProperties properties, bool autoBaude, bool detectOnDifferentPinConfiguration)
            : base(priority)
        {
            this.detectOnDifferentPinConfiguration = detectOnDifferentPinConfiguration;
            this.sa = sa;
            this.timingParameters = timingParameters;
            this.canIds = canIds;
            this.autoBaude = autoBaude;
            this.priority = priority;
            this.properties = properties;
            this.adapter = adapter as Rp1210Adapter;
            // This is cleared here, while the sequential variant of this class leaves it
            // untouched.
            this.failOnSingleFail = false;

            checkForCanBasedProtocolsTask = new CheckForCanBasedProtocolsTask(adapter, sa, timingParameters, canIds, properties, autoBaude, priority);
            this.Add(checkForCanBasedProtocolsTask);

            checkArchitecture1587Task = new CheckArchitecture1587Task(adapter, timingParameters, priority);
            j1587BackgroundTask = new Background<CheckArchitecture1587Task>(checkArchitecture1587Task);
            this.Add(j1587BackgroundTask);

            // The cast to ulong comes before the multiply, so the product is computed in 64 bits;
            // for example, a P2Client of 50 gives 500000.
            ProgressTracker = new TimeProgressTracker((ulong)timingParameters.P2Client * 10000);
        }


        public override Progress GetProgress()
        {
            return new Progress((int)this.GetProgressPercentage());
        }

        public override object PopProgressItems()
        {
            // Reading progress items returns the full merged result. It can throw a child's
            // exception and can add the channel-2 child as a side effect.
            return this.GetResult();
        }

        internal ArchitectureResults GetResult()
        {
            // The J1587 wrapper is checked before the CAN task, so if both failed, only the J1587
            // exception is thrown.
            if (j1587BackgroundTask.Exception != null)
            {
                throw j1587BackgroundTask.Exception;
            }

            if (checkForCanBasedProtocolsTask.Exception != null)
            {
                throw checkForCanBasedProtocolsTask.Exception;
            }

            var j1587Results = checkArchitecture1587Task.GetResult();
            var j1939Results = checkForCanBasedProtocolsTask.GetJ1939Results();
            List<Iso15765Result> iso15765Results = checkForCanBasedProtocolsTask.GetIso15765Results();

            if (detectOnDifferentPinConfiguration)
            {
                // A non-null task means an earlier call already scheduled it, so its results are
                // merged instead of scheduling it again.
                if (checkCanBasedProtocolsOn1587PinConfigurationTask != null)
                {
                    var task = checkCanBasedProtocolsOn1587PinConfigurationTask as ICheckCanbasedProtocolsOnCanChannelResults;
                    iso15765Results = AddIso15765Results(iso15765Results, task);
                    j1939Results = AddJ1939Results(j1939Results, task);
                }
                else if (NoArchitecturesDetected(j1587Results, j1939Results, iso15765Results))
                {
                    // autoBaude picks which channel-2 scan type is built. The trailing TaskSet
                    // cast gives both branches of the conditional a common type.
                    checkCanBasedProtocolsOn1587PinConfigurationTask =
                        !autoBaude ?
                        new CheckCanbasedProtocolsOnCanChannelNoAutoBaudTask(2, adapter, sa, timingParameters, properties, canIds, priority, "CAN=2") :
                        new CheckCanbasedProtocolsOnCanChannelAutoBaudTask(2, adapter, sa, timingParameters, canIds, priority, "CAN=2") as TaskSet;
                    // This call's result does not include the new child's findings; only a later
                    // call merges them.
                    this.Add(checkCanBasedProtocolsOn1587PinConfigurationTask);
                }
            }

            return new ArchitectureResults(iso15765Results, j1587Results, j1939Results);
        }

        /// <summary>
        /// The task's single result is wrapped and nulls are filtered, giving zero or one item.
        /// With zero, the input list is returned unchanged, even when it is null. Otherwise the
        /// item is appended to a copy of the input, or it becomes a new one-item list.
        /// </summary>
        private static List<Iso15765Result> AddIso15765Results(List<Iso15765Result> iso15765Results, ICheckCanbasedProtocolsOnCanChannelResults task)
        {
            var iso15765Result = new Iso15765Result[] { task.GetIso15765Result() }.Where(r => r != null).ToList();
            iso15765Results = iso15765Result.Count == 0 ?
               iso15765Results :
               (iso15765Results?.Concat(iso15765Result) ?? iso15765Result).ToList();
            return iso15765Results;
        }

        private static List<J1939Result> AddJ1939Results(List<J1939Result> j1939Results, ICheckCanbasedProtocolsOnCanChannelResults task)
        {
            var j1939Result = new J1939Result[] { task.GetIsoJ1939Result() }.Where(r => r != null).ToList();
            j1939Results = j1939Result.Count == 0 ?
                  j1939Results :
                  (j1939Results?.Concat(j1939Result) ?? j1939Result).ToList();
            return j1939Results;
        }

        /// <summary>
        /// True only when both first-pass children are Completed, J1587 results are null, and no
        /// ISO 15765 or J1939 entry has Channel 2. For example, one J1939 result on channel 1 still
        /// yields true, while one on channel 2 yields false.
        /// </summary>
        private bool NoArchitecturesDetected(List<J1587Result> j1587Results, List<J1939Result> j1939Results, List<Iso15765Result> iso15765Results)
        {
            if (checkArchitecture1587Task.State == TaskState.Completed && j1587Results == null && checkForCanBasedProtocolsTask.State == TaskState.Completed)
            {
                //ISO 15765
                if ((iso15765Results == null || iso15765Results.Any(r => r.Channel == 2) == false))
                {
                    if (j1939Results == null || j1939Results.Any(r => r.Channel == 2) == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
