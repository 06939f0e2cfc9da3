/*
 * Starts a routine-control routine with a fixed routine identifier to check a downloaded memory
 * module. The memory identifier, address and size are passed as the routine's option bytes,
 * optionally followed by data and a save flag. The constructors that take an application layer and
 * source address wrap them in an ApplicationLayerProvider and delegate to the provider-based ones,
 * which build the request bytes for BaseSwdlRoutineControlTask. The stored fields feed only the
 * statistics, and failures are rewrapped as CheckDownloadModuleException when read.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class CheckDownloadOfModuleTask : BaseSwdlRoutineControlTask
    {
        private static readonly PrivateLog log = new PrivateLog(typeof(CheckDownloadOfModuleTask));
        /// <summary>
        /// Routine identifier sent with every request of this task.
        /// </summary>
        private const ushort CheckModuleDownloadRoutineId = 0x0200;

        /// <summary>
        /// These three fields are kept only for building statistics; the request bytes are fixed in
        /// the base constructor call.
        /// </summary>
        private readonly byte memoryIdentifier;
        private readonly uint address;
        private readonly uint size;

        internal CheckDownloadOfModuleTask(
            IDiagnosticServices appLayer,
            ushort sa,
            ushort ta,
            TAType taType,
            byte memoryIdentifier,
            uint address,
            uint size,
            int priority,
            uint nrc78Timeout): this(new ApplicationLayerProvider(appLayer, sa), ta, taType, memoryIdentifier, address, size, priority, nrc78Timeout)
        {
        }

        internal CheckDownloadOfModuleTask(
            IApplicationLayerProvider provider,
            ushort ta,
            TAType taType,
            byte memoryIdentifier,
            uint address,
            uint size,
            int priority,
            uint nrc78Timeout) : base(provider, ta, taType, RoutineControlType.startRoutine, CheckModuleDownloadRoutineId, Helper.AssembleAddressAndSize(memoryIdentifier, address, size, false), priority, log)
        {
            this.memoryIdentifier = memoryIdentifier;
            this.address = address;
            this.size = size;
            // Set after the base constructor; GetException passes it into the wrapper built for an
            // Nrc78Timeout.
            Nrc78Timeout = nrc78Timeout;
        }

        internal CheckDownloadOfModuleTask(
            IDiagnosticServices appLayer,
            ushort sa,
            ushort ta,
            TAType taType,
            byte memoryIdentifier,
            uint address,
            uint size,
            byte[] data,
            byte saveFlag,
            int priority,
            uint nrc78Timeout): this(new ApplicationLayerProvider(appLayer, sa), ta, taType, memoryIdentifier, address, size, data, saveFlag, priority, nrc78Timeout)
        {
        }

        /// <summary>
        /// The save flag is appended as one byte after the data, so three data bytes with flag 1
        /// give a four-byte tail ending in 1; data must not be null, or Concat throws before the
        /// base constructor runs.
        /// </summary>
        internal CheckDownloadOfModuleTask(
            IApplicationLayerProvider provider,
            ushort ta,
            TAType taType,
            byte memoryIdentifier,
            uint address,
            uint size,
            byte[] data,
            byte saveFlag,
            int priority,
            uint nrc78Timeout) : base(provider, ta, taType, RoutineControlType.startRoutine, CheckModuleDownloadRoutineId, Helper.AssembleAddressSizeData(memoryIdentifier, address, size, false, true, data.Concat<byte>(new byte[] { saveFlag }).ToArray<byte>()), priority, log)
        {
            this.memoryIdentifier = memoryIdentifier;
            this.address = address;
            this.size = size;
            // Stored the same way as in the other provider constructor, so the timeout wrapper
            // works for both request forms.
            Nrc78Timeout = nrc78Timeout;
        }

        /// <summary>
        /// Statistics exist only while a time monitor is present and switched on; otherwise null,
        /// so callers must check before use.
        /// </summary>
        internal CheckDownloadOfModuleStatistics Statistics
        {
            get
            {
                if (TimeMonitor != null && TimeMonitor.IsOn)
                    return new CheckDownloadOfModuleStatistics(this.memoryIdentifier, this.address, this.size, this.MeasuredTicks);
                else
                    return null;
            }
        }

        /// <summary>
        /// Every read builds a new wrapper from the base exception rather than caching one.
        /// </summary>
        public override System.Exception Exception => GetException();

        private CheckDownloadModuleException GetException()
        {
            // No base failure means no wrapper.
            if (base.Exception == null)
                return null;
            // Only an Nrc78Timeout is wrapped together with the configured timeout; other
            // communication timeouts fall through to the generic case below.
            if (base.Exception is CommunicationTimeoutException communicationTimeoutException && communicationTimeoutException.TimeoutType == TimeoutType.Nrc78Timeout)
                return new CheckDownloadModuleException(this.TA, this.Nrc78Timeout, base.Exception);
            // Routine result failures and negative responses get their typed constructors; any
            // other exception is wrapped as it is. Every wrapper carries the target address.
            return base.Exception is RoutineResultException ? new CheckDownloadModuleException(this.TA, base.Exception as RoutineResultException) : (base.Exception is Iso14229NegativeResponseException ? new CheckDownloadModuleException(this.TA, base.Exception as Iso14229NegativeResponseException) : new CheckDownloadModuleException(this.TA, base.Exception));
        }
    }
}
