using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Requests EcuReset with automatic fall-back strategies.
    /// </summary>
    /// <remarks>
    /// Currently only fall-back to hard reset is available.
    /// </remarks>
    internal class RobustEcuResetTask : SequentialTaskSet
    {
        private readonly Tea2PlusNode node;

        internal RobustEcuResetTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, TAType taType, bool suppressPositiveResponse, byte resetType, int priority)
            : base(priority)
        {
            this.node = node;

            // Retries are capped by node.MaximumResetTimes.
            EcuResetTask resetTask = CreateReset(appLayer, sa, node.Id.PhysicalAddress, taType, suppressPositiveResponse, resetType);

            // Only the physical reset will attempt a HardReset on failure.
            // When the targeted ECU has already been reset, it may no longer be the same ECU when we think it is, e.g. ADS program download.
            if (ConsiderHardResetOnFail(resetTask))
            {
                // With these wrappers, a failed first reset is passed to EvaluateFirstTask, which
                // may add a hard reset.
                Add(new Shield<EcuResetTask>(resetTask, DoHardResetOnFail));
                Add(new Cliff<EcuResetTask>(resetTask, EvaluateFirstTask));
            }
            else
            {
                Add(resetTask);
            }
        }

        /// <summary>
        /// Determines whether to consider a HardReset when the first task failed.
        /// </summary>
        /// <param name="resetTask">The First Task.</param>
        /// <returns>true when HardReset should be considered, false otherwise</returns>
        private static bool ConsiderHardResetOnFail(EcuResetTask resetTask)
        {
            // Only reset type 2 sent physically is followed by a hard reset. Functional or other
            // reset types run once as given.
            return resetTask.ResetType == 2 && resetTask.TAType == TAType.Physical;
        }

        /// <summary>
        /// Always do HardReset on failure of the first task with negative response code 0x22: conditions not correct.
        /// </summary>
        /// <param name="task">First task.</param>
        /// <returns>true when the first task failed with negative response code 0x22, false otherwise</returns>
        /// <remarks>Can be used to make decisions based on Nrc, or extended to do other fallbacks.</remarks>
        private static bool DoHardResetOnFail(EcuResetTask task)
        {
            return task.Exception is Iso14229NegativeResponseException negative && negative.Nrc == 0x22;
        }

        /// <summary>
        /// Add HardReset in case the Reset task failed and we do the DoHardResetOnFail test.
        /// </summary>
        /// <param name="task">evaluated task</param>
        private void EvaluateFirstTask(EcuResetTask task)
        {
            // For example, a physical type-2 reset rejected with NRC 0x22 adds a type-1 reset with
            // the same addresses and suppress flag. Any other failure or NRC adds nothing.
            if (task.State == TaskState.Failed && DoHardResetOnFail(task))
            {
                Add(CreateHardReset(task));
            }
        }

        private EcuResetTask CreateReset(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, bool suppressPositiveResponse, byte resetType)
        {
            return new EcuResetTask(appLayer, sa, ta, taType, suppressPositiveResponse, resetType, node.MaximumResetTimes, this.Priority);
        }

        /// <summary>
        /// Copies addressing from the failed task so the hard reset reaches the same unit. Only the
        /// reset type changes, to 1.
        /// </summary>
        private EcuResetTask CreateHardReset(ServiceTask taskToCopyFrom)
        {
            return CreateReset(taskToCopyFrom.AppLayer, taskToCopyFrom.SA, taskToCopyFrom.TA, taskToCopyFrom.TAType, taskToCopyFrom.SuppressPositiveResponse, 1);
        }
    }
}
