/*
 * Runs one routine control request against an ECU, then validates and exposes the routine status
 * record from the response. ExecuteRequest sends the control type, the routine identifier and the
 * optional record, using application layer timing that carries this task's Nrc78Timeout.
 * HandleConfirm rejects responses whose control type or identifier differ from the request, stores
 * the status record and passes it to the overridable ValidateRoutineStatusRecord. The accessors at
 * the end split the stored record into implementation method, execution status and output bytes,
 * so they only work after a confirm has set it.
 */
using System;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RoutineControl;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using RoutineControl = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RoutineControl;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class RoutineControlTask : ServiceTask
    {
        internal enum RoutineIdentifier : int
        {
            CheckDownloadOfModule = 0x200,
            EraseMemory = 0xFF00,
            CheckProgrammingDependencies = 0xFF01
        }

        private static readonly PrivateLog log = new PrivateLog(typeof(RoutineControlTask));

        internal RoutineControlType routineControlType;
        protected ushort routineIdentifier;
        protected byte[] data;
        protected byte[] routineStatusRecord;
        /// <summary>
        /// The minimum record length a startRoutine response must have; the accessors below still
        /// read bytes 0 and 1 whatever this value is.
        /// </summary>
        internal int MinimumStatusRecordLength = 2;

        #region Busy packet feature

        /// <summary>
        /// These start from the inherited defaults, and only the constructor taking explicit busy
        /// timings replaces them.
        /// </summary>
        private readonly int busyRepeatRequestRetryIntervalMs = BusyRepeatRequestRetryIntervalMs;
        private readonly int busyRepeatRequestTimeoutMs = BusyRepeatRequestTimeoutMs;

        #endregion

        internal RoutineControlTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType,
            RoutineControlType routineControlType, ushort routineIdentifier, byte[] data, int priority)
            : this(new ApplicationLayerProvider(appLayer, sa), ta, taType, routineControlType, routineIdentifier, data, priority)
        {
        }

        internal RoutineControlTask(IApplicationLayerProvider provider, ushort ta, TAType taType,
            RoutineControlType routineControlType, ushort routineIdentifier, byte[] data, int priority)
            : base(provider, 0x31, ta, taType, false, priority)
        {
            this.routineControlType = routineControlType;
            this.routineIdentifier = routineIdentifier;
            this.data = data;
        }

        internal RoutineControlTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, 
            RoutineControlType routineControlType, ushort routineIdentifier, byte[] data, int busyRepeatRequestTimeoutMs, int busyRepeatRequestRetryIntervalMs, int priority)
            : this(appLayer, sa, ta, taType, routineControlType, routineIdentifier, data, priority)
        {
            this.busyRepeatRequestRetryIntervalMs = busyRepeatRequestRetryIntervalMs;
            this.busyRepeatRequestTimeoutMs = busyRepeatRequestTimeoutMs;
        }

        protected override string LocalToString(int nestingLevel)
        {
            return string.Format("{0}, Type={1}, Identifier={2}", base.LocalToString(nestingLevel), routineControlType, routineIdentifier);
        }

        /// <summary>
        /// These overrides hand the per-task busy timings to the base class in place of its
        /// defaults.
        /// </summary>
        protected override int GetBusyRepeatRequestRetryIntervalMs() => this.busyRepeatRequestRetryIntervalMs;

        protected override int GetBusyRepeatRequestTimeoutMs() => this.busyRepeatRequestTimeoutMs;

        protected override void ExecuteRequest()
        {
            RoutineControl.RequestParams routineControlRequestParams = new RoutineControl.RequestParams
            {
                AddressInfo = new AI(sa, ta, taType), routineControlType = routineControlType,
                routineIdentifier = routineIdentifier
            };
            routineControlRequestParams.routineControlOptionalRecord = data;
            var uDSTiming = AppLayer.GetTiming();
            uDSTiming.Nrc78Timeout = Nrc78Timeout;
            AppLayer.RoutineControl.Request(routineControlRequestParams, this.BeforeSendingRequest, uDSTiming);

        }
        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            var completed = parameters as RoutineControl.ConfirmParams;
            if (completed == null)
            {
                Conclude(new Exception("Should not occur."));
                return false;
            }
            // A response whose control type or routine identifier differs from the request
            // concludes the task with a logged mismatch exception before the record is looked at.
            if (completed.routineControlType != routineControlType)
            {
                Conclude(log.Error(new RoutineControlTypeMismatchException(routineControlType, routineIdentifier, completed.routineControlType)));
                return false;
            }
            if (completed.routineIdentifier != routineIdentifier)
            {
                Conclude(log.Error(new RoutineIdentifierMismatchException(routineControlType, routineIdentifier, completed.routineIdentifier)));
                return false;
            }
            // Stored before validation, so RoutineStatusRecord holds the received record even when
            // ValidateRoutineStatusRecord rejects it.
            routineStatusRecord = completed.routineStatusRecord;
            return ValidateRoutineStatusRecord();
        }

        /// <summary>
        /// Only startRoutine responses must carry a record; for other control types even a null
        /// record passes. For example, a one-byte startRoutine record fails because 1 is below the
        /// default minimum of 2, while a two-byte record passes.
        /// </summary>
        protected virtual bool ValidateRoutineStatusRecord()
        {
            if (routineControlType == RoutineControlType.startRoutine)
            {
                if (routineStatusRecord == null)
                {
                    Conclude(log.Error(new RoutineStatusRecordNullException(routineControlType, routineIdentifier)));
                    return false;
                }
                if (routineStatusRecord.Length < MinimumStatusRecordLength)
                {
                    Conclude(log.Error(new RoutineStatusRecordLengthException(routineControlType, routineIdentifier, 2, (ushort)routineStatusRecord.Length)));
                    return false;
                }
            }
            return true;
        }

        internal byte[] RoutineStatusRecord
        {
            get { return routineStatusRecord; }
        }

        /// <summary>
        /// Interpreted status record received from the ECU.
        /// </summary>
        /// <remarks>
        /// It is up to the caller of this class to make sense of it.
        /// </remarks>
        public TestExecutionStatus ExecutionStatus
        {
            // Reads byte 1, so the record must hold at least two bytes; before any confirm the
            // record is null and this throws.
            get { return (TestExecutionStatus)routineStatusRecord[1]; }
        }

        public RoutineImplementationMethod ImplementationMethod
        {
            get { return (RoutineImplementationMethod)routineStatusRecord[0]; }
        }

        public byte[] OutData
        {
            get
            {
                // Holds everything after the two leading status bytes. A 5-byte record gives a
                // 3-byte array copied from indexes 2 to 4. A record shorter than 2 bytes makes the
                // length negative, and the allocation throws.
                byte[] outData = new byte[routineStatusRecord.Length - 2];
                Array.Copy(routineStatusRecord, 2, outData, 0, outData.Length);
                return outData;
            }
        }
    }
}
