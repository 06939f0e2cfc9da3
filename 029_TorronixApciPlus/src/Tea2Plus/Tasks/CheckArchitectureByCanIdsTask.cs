/*
 * Runs one CheckArchitectureByCanIdTask per CAN identifier in sequence and gathers the identifiers
 * whose architecture check passed. With no identifiers given, it queues a single task that uses
 * the default identifier.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class CheckArchitectureByCanIdsTask : SequentialTaskSet
    {
        private readonly IDiagnosticServices appLayer;
        private readonly TimingParameters timingParameters;
        private readonly ushort sa;
        private readonly List<uint> canIds;

        internal CheckArchitectureByCanIdsTask(IDiagnosticServices appLayer,
                                       ushort sa,
                                       TimingParameters timingParameters,
                                       IEnumerable<uint> canIds,
                                       int priority)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.timingParameters = timingParameters;
            // A null sequence leaves canIds null, which Init treats the same as an empty list.
            if (canIds != null)
            {
                this.canIds = canIds.ToList();
            }

            this.sa = sa;

            Init();
        }

        private void Init()
        {
            // Null or empty input still yields one check, passing null so the child falls back to
            // its default identifier.
            if (canIds == null || canIds.Count == 0)
            {
                Add(new CheckArchitectureByCanIdTask(appLayer, sa, timingParameters, Priority, null));
            }
            else
            {
                foreach (var canId in canIds)
                    Add(new CheckArchitectureByCanIdTask(appLayer, sa, timingParameters, Priority, canId));
            }
        }

        internal List<CanIdResult> GetResult()
        {
            if (Tasks == null)
            {
                return null;
            }

            // A child's GetResult is non-null only when its check passed; for example, three
            // identifiers where only the second passes yield a one-element list.
            var results = Tasks.Cast<CheckArchitectureByCanIdTask>().Where(t => t.GetResult() != null)
                                .Select(t => t.GetResult()).ToList();

            // No passing identifier is reported as null, not as an empty list.
            if (results.Count > 0)
                return results;

            return null;
        }
    }
}
