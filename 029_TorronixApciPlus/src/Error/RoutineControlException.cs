using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Results = Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception base class for <see cref="Architecture.IRoutineControl"/> errors.
    /// </summary>
    public abstract class RoutineControlException : Exception
    {
        /// <summary>
        /// Constructs a <see cref="RoutineControlException"/>.
        /// </summary>
        /// <param name="rid">The RID.</param>
        /// <param name="message">The exception message.</param>
        protected RoutineControlException(UInt16 rid, string message)
            : base(message)
        {
            // This constructor leaves ControlType at its default value, so the base message prefix
            // is not used.
            Rid = rid;
        }

        /// <summary>
        /// Constructs a <see cref="RoutineControlException"/>.
        /// </summary>
        /// <param name="controlType">The controlType of the request generating the routineResult.</param>
        /// <param name="rid">The RID.</param>
        /// <param name="message">The exception message.</param>
        protected RoutineControlException(RoutineControlType controlType, ushort rid, string message)
            : base(message)
        {
            ControlType = controlType;
            Rid = rid;
        }

        /// <summary>
        /// Message representing routine control details.
        /// </summary>
        /// <param name="controlType">The routineControlType.</param>
        /// <param name="rid">The RID.</param>
        protected static string GetBaseMessage(RoutineControlType controlType, ushort rid)
        {
            // The x2 format gives at least two hex digits, but a 16-bit RID such as 0x0203 prints
            // as "203" with no padding to four digits.
            return string.Format("ISO 14229 RoutineControl({0}, 0x{1:x2})", controlType, rid);
        }

        /// <summary>
        /// The controlType of the request generating the routineResult.
        /// </summary>
        public RoutineControlType ControlType { get; private set; }
        /// <summary>
        /// The RID.
        /// </summary>
        public UInt16 Rid { get; private set; }
    }

    /// <summary>
    /// Exception for RoutineControl controlType mismatch.
    /// </summary>
    public class RoutineControlTypeMismatchException : RoutineControlException
    {
        internal RoutineControlTypeMismatchException(
            RoutineControlType controlType,
            UInt16 rid,
            RoutineControlType responseControlType)
            : base(controlType, rid, GetMessage(controlType, rid, responseControlType))
        {
            // The requested controlType is kept in the base class and the responded one here, so
            // both can be compared.
            ResponseControlType = responseControlType;
        }

        private static string GetMessage(RoutineControlType controlType, UInt16 rid, RoutineControlType respondedType)
        {
            return string.Format("{0}: Unexpected response routineControlType = {1}.",
                                 GetBaseMessage(controlType, rid),
                                 respondedType);
        }

        /// <summary>
        /// The routineControlType of the received response.
        /// </summary>
        public RoutineControlType ResponseControlType { get; private set; }
    }

    /// <summary>
    /// Exception for RID mismatch.
    /// </summary>
    public class RoutineIdentifierMismatchException : RoutineControlException
    {
        internal RoutineIdentifierMismatchException(
            RoutineControlType controlType,
            UInt16 rid,
            UInt16 responseRid)
            : base(controlType, rid, GetMessage(controlType, rid, responseRid))
        {
            // The requested RID stays in Rid and the responded one is kept here.
            ResponseRid = responseRid;
        }

        private static string GetMessage(RoutineControlType controlType, UInt16 rid, UInt16 responseRid)
        {
            // Uses the same x2 format as the prefix, so RIDs above 0xFF are printed without
            // padding.
            return string.Format("{0}: Unexpected response RID = 0x{1:x2}.", GetBaseMessage(controlType, rid), responseRid);
        }

        /// <summary>
        /// The RID of the received response.
        /// </summary>
        public UInt16 ResponseRid { get; private set; }
    }
    /// <summary>
    /// Exception for RoutineControl routineStatusRecord not present.
    /// </summary>
    public class RoutineStatusRecordNullException : RoutineControlException
    {
        /// <summary>
        /// Carries only the request context; there is no status record data to keep.
        /// </summary>
        internal RoutineStatusRecordNullException(
            RoutineControlType controlType,
            UInt16 rid)
            : base(controlType, rid, GetMessage())
        {
        }

        private static string GetMessage()
        {
            // This message has no RoutineControl prefix, so the RID and controlType are available
            // only as properties.
            return "ISO 14229 routineStatusRecord is unexpectedly empty.";
        }
    }

    /// <summary>
    /// Exception for RoutineControl implementation method mismatch.
    /// </summary>
    public class RoutineImplementationMethodMismatchException : RoutineControlException
    {
        internal RoutineImplementationMethodMismatchException(
            RoutineControlType controlType,
            UInt16 rid,
            Results.RoutineImplementationMethod expectedMethod,
            Results.RoutineImplementationMethod actualMethod)
            : base(controlType, rid, GetMessage(controlType, rid, expectedMethod, actualMethod))
        {
            ExpectedMethod = expectedMethod;
            ActualMethod = actualMethod;
        }

        private static string GetMessage(RoutineControlType controlType, UInt16 rid, Results.RoutineImplementationMethod expectedMethod, Results.RoutineImplementationMethod actualMethod)
        {
            // Each method appears both by enum name and as a byte, e.g. "X (0x01)"; the byte casts
            // assume the enum values fit in 8 bits.
            return string.Format("{0}: Unexpected response implementation method = {1} (0x{2:x2}) (expected = {3} (0x{4:x2})).",
                                 GetBaseMessage(controlType, rid),
                                 actualMethod,
                                 (byte)actualMethod,
                                 expectedMethod,
                                 (byte)expectedMethod);
        }

        /// <summary>
        /// The expected implementation method.
        /// </summary>
        public Results.RoutineImplementationMethod ExpectedMethod { get; private set; }
        /// <summary>
        /// The implmentation method of the received response.
        /// </summary>
        public Results.RoutineImplementationMethod ActualMethod { get; private set; }
    }

    /// <summary>
    /// Exception for RoutineControl status record length error.
    /// </summary>
    public class RoutineStatusRecordLengthException : RoutineControlException
    {
        internal RoutineStatusRecordLengthException(
            RoutineControlType controlType,
            UInt16 rid,
            UInt16 expectedLength,
            UInt16 actualLength)
            : base(controlType, rid, GetMessage(controlType, rid, expectedLength, actualLength))
        {
            // Lengths are 16-bit, so the values range from 0 to 65535.
            ExpectedLength = expectedLength;
            ActualLength = actualLength;
        }

        private static string GetMessage(RoutineControlType controlType, UInt16 rid, UInt16 expectedLength, UInt16 actualLength)
        {
            // Actual comes before expected, the same order as the other mismatch messages.
            return string.Format("{0}: Unexpected response status record length = {1} (expected = {2}).",
                                 GetBaseMessage(controlType, rid),
                                 actualLength,
                                 expectedLength);
        }

        /// <summary>
        /// The expected status record length.
        /// </summary>
        public UInt16 ExpectedLength { get; private set; }
        /// <summary>
        /// The status record length of the received response.
        /// </summary>
        public UInt16 ActualLength { get; private set; }
    }

    /// <summary>
    /// Exception for invalid RoutineControl routineExecutionStatus.
    /// </summary>
    public class RoutineExecutionStatusInvalidException : RoutineControlException
    {
        internal RoutineExecutionStatusInvalidException(
            RoutineControlType controlType,
            UInt16 rid,
            byte routineExecutionStatus)
            : base(controlType, rid, GetMessage(routineExecutionStatus))
        {
            RoutineExecutionStatus = routineExecutionStatus;
        }

        /// <summary>
        /// Used when no controlType is known; ControlType is left at its default.
        /// </summary>
        internal RoutineExecutionStatusInvalidException(UInt16 rid, byte routineExecutionStatus)
            : base(rid, GetMessage(routineExecutionStatus))
        {
            RoutineExecutionStatus = routineExecutionStatus;
        }

        /// <summary>
        /// Lets the caller supply the whole message; the status byte is still kept for callers to
        /// read.
        /// </summary>
        internal RoutineExecutionStatusInvalidException(UInt16 rid, string message, byte routineExecutionStatus)
            : base(rid, message)
        {
            RoutineExecutionStatus = routineExecutionStatus;
        }

        /// <summary>
        /// The routineExecutionStatus of the received response.
        /// </summary>
        public byte RoutineExecutionStatus { get; private set; }

        private static string GetMessage(byte routineExecutionStatus)
        {
            // The status is shown in decimal, e.g. 2 prints as "2", unlike the hex used for other
            // fields.
            return string.Format("Unexpected routineExecutionStatus: {0}.", routineExecutionStatus);
        }
    }


    /// <summary>
    /// Exception class to signal invalid RoutineControl result.
    /// </summary>
    public class RoutineResultException : RoutineControlException
    {
        internal RoutineResultException(
            RoutineControlType controlType,
            UInt16 rid,
            byte okValue,
            byte actualValue)
            : base(controlType, rid, GetMessage(controlType, rid, okValue, actualValue))
        {
            OkValue = okValue;
            ActualValue = actualValue;
        }

        /// <summary>
        /// The value indicating OK.
        /// </summary>
        public byte OkValue { get; private set; }
        /// <summary>
        /// The actual received value.
        /// </summary>
        public byte ActualValue { get; private set; }

        private static string GetMessage(RoutineControlType controlType, ushort rid, byte okValue, byte actualValue)
        {
            // Both values are printed in decimal, e.g. "Routine result = 3 (OK = 0)".
            return string.Format("{0}: Routine result = {1} (OK = {2}).",
                                 GetBaseMessage(controlType, rid),
                                 actualValue,
                                 okValue);
        }
    }
}
