/*
 * Base for SWDL routine-control tasks that checks the routine status record returned by the node:
 * the record must be exactly three bytes, and its last byte must equal OkValue (1). On failure the
 * error is logged through the log the subclass passes in, and the task is concluded with that
 * error.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal abstract class BaseSwdlRoutineControlTask : RoutineControlTask
    {
        protected const byte OkValue = 1;

        private readonly PrivateLog log;

        internal BaseSwdlRoutineControlTask(IApplicationLayerProvider provider,
            ushort ta, TAType taType, RoutineControlType routineControlType,
            ushort routineIdentifier, byte[] data, int priority, PrivateLog childsLog)
            : base(provider, ta, taType, routineControlType, routineIdentifier, data, priority)
        {
            log = childsLog;
        }

        /// <summary>
        /// Example: the status record 0x00 0x00 0x01 passes. 0x00 0x00 0x05 concludes with a
        /// RoutineResultException carrying 5. A null or two-byte record concludes with
        /// RoutineStatusRecordLengthException, with null reported as length 0.
        /// </summary>
        protected override bool ValidateRoutineStatusRecord()
        {
            if (routineStatusRecord == null || routineStatusRecord.Length != 3)
            {
                RoutineStatusRecordLengthException ex
                    = new RoutineStatusRecordLengthException(routineControlType, routineIdentifier, 1,
                        (ushort)(routineStatusRecord?.Length ?? 0));
                Conclude(log.Error(ex));
                return false;
            }

            int valueByteIndex = 0; // MUpdaterCode
            if (routineStatusRecord.Length == 3)
            {
                // This is reached only with three bytes, so the checked value is always at index
                // 2.
                valueByteIndex = 2; // MUpdaterCode
            }

            if (routineStatusRecord[valueByteIndex] != OkValue)
            {
                Conclude(log.Error(new RoutineResultException(routineControlType, routineIdentifier,
                    1, routineStatusRecord[valueByteIndex])));
                return false;
            }

            return true;
        }
    }
}
