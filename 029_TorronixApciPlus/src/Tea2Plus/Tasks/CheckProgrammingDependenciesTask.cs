/*
 * Starts the programming dependencies routine on a target through BaseSwdlRoutineControlTask,
 * using a fixed routine identifier and a one-byte option record. The application-layer constructor
 * wraps the layer and source address in an ApplicationLayerProvider and delegates to the provider
 * constructor. Failures are rewrapped as CheckDependenciesException when read.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;


namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class CheckProgrammingDependenciesTask : BaseSwdlRoutineControlTask
    {
        private static readonly PrivateLog log = new PrivateLog(typeof(CheckProgrammingDependenciesTask));
        /// <summary>
        /// One-byte option record shared by every instance; because it is static, changing its
        /// contents would affect all tasks.
        /// </summary>
        private static readonly byte[] NoSpecificCheck = new byte[1];
        private const ushort ProgrammingDependenciesRoutineId = 0xFF01;

        internal CheckProgrammingDependenciesTask(
            IDiagnosticServices appLayer,
            ushort sa,
            ushort ta,
            TAType taType,
            int priority,
            uint nrc78Timeout): this(new ApplicationLayerProvider(appLayer, sa), ta, taType, priority,
            nrc78Timeout)
        {
        }

        internal CheckProgrammingDependenciesTask(
            IApplicationLayerProvider provider,
            ushort ta,
            TAType taType,
            int priority,
            uint nrc78Timeout) : base(provider, ta, taType, RoutineControlType.startRoutine, ProgrammingDependenciesRoutineId, NoSpecificCheck, priority, log)
        {
            // Stored for the base task and for the timeout wrapper built in GetException.
            Nrc78Timeout = nrc78Timeout;
        }

        internal CheckProgrammingDependenciesStatistics Statistics
        {
            get
            {
                // Timing statistics are available only while a monitor is active; otherwise null.
                if (TimeMonitor != null && TimeMonitor.IsOn)
                    return new CheckProgrammingDependenciesStatistics(this.MeasuredTicks);
                else
                    return null;
            }
        }

        public override System.Exception Exception => GetException();

        private CheckDependenciesException GetException()
        {
            if (base.Exception == null)
                return null;
            // Only an Nrc78Timeout carries the configured timeout into the wrapper; other timeouts
            // use the generic constructor below.
            if (base.Exception is CommunicationTimeoutException communicationTimeoutException && communicationTimeoutException.TimeoutType == TimeoutType.Nrc78Timeout)
                return new CheckDependenciesException(this.TA, this.Nrc78Timeout, base.Exception);
            // Routine result failures and negative responses keep their specific type in the
            // wrapper; any other exception is wrapped generically.
            return base.Exception is RoutineResultException ? new CheckDependenciesException(this.TA, base.Exception as RoutineResultException) : (base.Exception is Iso14229NegativeResponseException ? new CheckDependenciesException(this.ta, base.Exception as Iso14229NegativeResponseException) : new CheckDependenciesException(this.TA, base.Exception));
        }
    }
}
