/*
 * Sets the connection's CAN identifier and then, only if that succeeded, runs an ISO 15765
 * architecture check over it, reporting the identifier as a result when the check passes. Init
 * queues the shielded set-identifier step, followed by a Cliff that calls
 * CheckFirstTaskAndCreateNext, which appends the architecture check. GetResult reads the states of
 * both inner tasks, so it returns null until the check has completed with a positive answer.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class CheckArchitectureByCanIdTask : SequentialTaskSet
    {
        /// <summary>
        /// Used when the caller passes no identifier.
        /// </summary>
        private const uint DefaultCanId = 0x18DA0000;

        internal uint CanId { get; set; }

        private readonly IDiagnosticServices appLayer;
        private TimingParameters timingParameters;
        private readonly ushort sa;
        private SetCanIdTask setCanIdTask;
        private Shield<CheckArchitecture15765Task> shieldedArchitecture15765Task;

        internal CheckArchitectureByCanIdTask(IDiagnosticServices appLayer,
                                       ushort sa,
                                       TimingParameters timingParameters,
                                       int priority,
                                       uint? canId)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.timingParameters = timingParameters;
            this.sa = sa;
            // A null canId falls back to DefaultCanId, so CanId is always set before Init builds
            // the set-identifier task from it.
            CanId = canId ?? DefaultCanId;

            Init();
        }

        private void Init()
        {
            setCanIdTask = new SetCanIdTask(appLayer, CanId, Priority);

            var shieldedSetCanIdTask = new Shield<SetCanIdTask>(setCanIdTask);
            Add(shieldedSetCanIdTask);

            var createNextTasksTask = new Cliff<Shield<SetCanIdTask>>(shieldedSetCanIdTask, CheckFirstTaskAndCreateNext);
            Add(createNextTasksTask);
        }

        private void CheckFirstTaskAndCreateNext(Shield<SetCanIdTask> task)
        {
            // The architecture check is appended only when the identifier was set; otherwise the
            // sequence ends without it and GetResult returns null.
            if (setCanIdTask.State == TaskState.Completed)
            {
                // Repeat period 50 and breaking on timeout A or error define the detection
                // behaviour used by the architecture check created on the next line.
                timingParameters.DetectionMode = new DetectionParameters()
                {
                    RepeatRequestPeriod = 50,
                    BreakOnTimeoutAOrError = true
                };
                shieldedArchitecture15765Task = new Shield<CheckArchitecture15765Task>(new CheckArchitecture15765Task(appLayer, sa, timingParameters, Priority));
                Add(shieldedArchitecture15765Task);
            }
        }

        internal CanIdResult GetResult()
        {
            // A failed identifier change means the architecture check never ran, so there is no
            // result.
            if (setCanIdTask != null && setCanIdTask.State == TaskState.Failed)
            {
                return null;
            }

            // The check task stays null when the identifier step did not complete; a result needs
            // the check both completed and returning true.
            if (shieldedArchitecture15765Task != null)
            {
                if (shieldedArchitecture15765Task.Shielded.State == TaskState.Completed)
                {
                    if (shieldedArchitecture15765Task.Shielded.GetResult())
                    {
                        return new CanIdResult(CanId);
                    }
                }
            }

            return null;
        }
    }
}
