using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;
using TimeoutType = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.TimeoutType;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Erase task.
    /// </summary>
    ///\brief Erase task
    internal class EraseMemoryTask : BaseSwdlRoutineControlTask
    {
        /// <summary>
        /// Routine identifier for erase memory, started with startRoutine.
        /// </summary>
        private const ushort EraseMemoryRoutineIdentifier = 0xFF00;
        private static readonly PrivateLog log = new PrivateLog(typeof(EraseMemoryTask));
        private readonly byte memoryIdentifier;
        private readonly uint address;
        private readonly uint size;

        ///<summary>
        ///Initializes a new instance of the EraseMemoryTask.
        ///</summary>
        ///<param name="appLayer">
        ///An instance of IDiagnosticServices
        ///</param>
        ///<param name="sa">
        ///Source address
        ///</param>
        ///<param name="ta">
        ///Target address
        ///</param>
        ///<param name="memoryIdentifier">
        ///Memory Identifier, supported values are 
        ///<para>0 = Logical memory (from address 0 in APPS0 to APPS1 end address)</para>
        ///<para>1 = Compressed physical memory</para>
        ///<para>2 = Decompressed physical memory</para>
        ///</param>
        ///<param name="taType">
        ///TAType Physical | Functional
        ///</param>
        ///<param name="address">
        ///Memory Address
        ///</param>
        ///<param name="size">
        ///Memory Block Size
        ///</param>
        ///<param name="priority">
        ///Task priority
        ///</param>
        /// <param name="nrc78Timeout">The nrc78 timeout, i.e. the response timeout for 0x78, responsePending</param>
        ///<returns>
        ///Returns void
        ///</returns>
        ///\brief EraseMemoryTask constructor
        ///\returns Nothing
        internal EraseMemoryTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType,
            byte memoryIdentifier, uint address, uint size, int priority, uint nrc78Timeout)
            : this(new ApplicationLayerProvider(appLayer, sa), ta, taType, memoryIdentifier, address, size, priority, nrc78Timeout)
        {
        }

        /// <summary>
        /// The address/size record is built before the base call, so the request payload is fixed
        /// at construction.
        /// </summary>
        internal EraseMemoryTask(IApplicationLayerProvider provider, ushort ta, TAType taType, byte memoryIdentifier, uint address, uint size,
            int priority, uint nrc78Timeout)
            : base(provider, ta, taType, RoutineControlType.startRoutine, EraseMemoryRoutineIdentifier, AssembleData(memoryIdentifier, address, size), priority, log)
        {
            this.memoryIdentifier = memoryIdentifier;
            this.address = address;
            this.size = size;
            // The response-pending limit is given by the caller, since erase time depends on the
            // memory region.
            Nrc78Timeout = nrc78Timeout;
        }

        private static byte[] AssembleData(byte memoryIdentifier, uint address, uint size)
        {
            // Memory identifier, address and size are packed into the routine's option record by
            // the shared helper.
            return Helper.AssembleAddressAndSize(memoryIdentifier, address, size);
        }

        /// <summary>
        /// Gets statistics.
        /// </summary>
        /// <value>
        /// The statistics if it was enabled, otherwise null.
        /// </value>
        internal MemoryEraseStatistics Statistics
        {
            get
            {
                // Statistics exist only when time monitoring was on; otherwise null.
                if (TimeMonitor is { IsOn: true })
                {
                    return new MemoryEraseStatistics(memoryIdentifier, address, size, MeasuredTicks);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets Exception.
        /// </summary>
        /// <value>
        /// The exception of the task wrapped in an EraseMemoryException
        /// </value>
        public override Exception Exception => GetException();

        /// <summary>
        /// Creates an EraseMemoryException with the corresponding detailed exception as inner exception.
        /// </summary>
        private EraseMemoryException GetException()
        {
            //No exception
            if (base.Exception == null) return null;

            //Response pending timed out
            if (base.Exception is CommunicationTimeoutException communicationTimeoutException &&
                communicationTimeoutException.TimeoutType == TimeoutType.Nrc78Timeout)
            {
                // A response-pending timeout is reported together with the limit that expired, so
                // callers can tell a slow erase from a refusal.
                return new EraseMemoryException(TA, Nrc78Timeout, base.Exception);
            }

            //Routine reported a failed result
            if (base.Exception is RoutineResultException routineResultException)
            {
                // The routine ran but reported failure in its result.
                return new EraseMemoryException(TA, routineResultException);
            }

            //Perhaps an negative confirm
            if (base.Exception is Iso14229NegativeResponseException negativeConfirmException)
            {
                // The unit refused the start request.
                return new EraseMemoryException(TA, negativeConfirmException);
            }

            //Other kind of exceptions, return same event
            return new EraseMemoryException(TA, base.Exception);
        }
    }
}
