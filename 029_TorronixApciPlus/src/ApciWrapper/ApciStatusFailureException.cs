/*
 * Reports an APCI status failure, either with detailed failure fields copied from a failure
 * structure or, through the second constructor, with only function and return code. Each
 * constructor builds its message in a static helper from the raw arguments before the base
 * constructor runs. The step type is stored as its raw byte and is turned into a named step only
 * when StepType is read.
 */
using Torronix.ApciPlus.Tea2;

namespace Torronix.ApciPlus.ApciWrapper
{
    [Serializable]
    public class ApciStatusFailureException : Exception
    {
        /// <summary>
        /// Copies each failure field; the step byte stays raw, so construction never throws on an
        /// unknown step.
        /// </summary>
        internal ApciStatusFailureException(Apci.ReturnCode returnCode, Apci.Function function, Apci.StatsFailureStruct statsFailureStruct)
            : base(CreateMessageFailureInfo(returnCode, function, statsFailureStruct))
        {
            ReturnCode = returnCode;
            Function = function;
            Reason = statsFailureStruct.Reason;
            stepType = statsFailureStruct.StepType;
            StepTypeId = statsFailureStruct.StepTypeId;
            LastSentCommand = statsFailureStruct.LastSentCommand;
            LastSentByteChunkAddress = statsFailureStruct.LastSentByteChunkAddress;
        }

        /// <summary>
        /// Without failure details, Reason, StepTypeId, LastSentCommand, LastSentByteChunkAddress
        /// and the step byte stay zero, so StepType then reads as APCI_STEP_PREPARATION.
        /// </summary>
        internal ApciStatusFailureException(Apci.ReturnCode returnCode, Apci.Function function)
            : base(CreateMessageNoFailureInfo(returnCode, function))
        {
            ReturnCode = returnCode;
            Function = function;
        }

        private static string CreateMessageFailureInfo(Apci.ReturnCode returnCode, Apci.Function function, Apci.StatsFailureStruct statsFailureStruct)
        {
            // This enum cast does not validate, so an unmapped step byte prints as its number
            // instead of throwing.
            return $"APCI function {function} returned {returnCode}. Detailed failure information: Reason {statsFailureStruct.Reason}, StepType {(StepType) statsFailureStruct.StepType}, StepTypeId {statsFailureStruct.StepTypeId}, LastSentCommand {statsFailureStruct.LastSentCommand}, LastSentByteChunkAddress {statsFailureStruct.LastSentByteChunkAddress}";
        }

        private static string CreateMessageNoFailureInfo(Apci.ReturnCode returnCode, Apci.Function function)
        {
            return $"APCI function {function} returned {returnCode}. Detailed failure information was not found.";
        }

        public uint LastSentByteChunkAddress { get; }
        public byte LastSentCommand { get; }
        public byte StepTypeId { get; }

        /// <summary>
        /// Example: a stored byte of 4 reads as APCI_STEP_WRITING_MSW, while any byte above 10
        /// throws ArgumentOutOfRangeException on every read.
        /// </summary>
        public StepType StepType =>
            stepType switch
            {
                0 => StepType.APCI_STEP_PREPARATION,
                1 => StepType.APCI_STEP_WRITING_DSW,
                2 => StepType.APCI_STEP_COMPLETING_DSW,
                3 => StepType.APCI_STEP_FLASH_ERASE_MSW,
                4 => StepType.APCI_STEP_WRITING_MSW,
                5 => StepType.APCI_STEP_COMPLETING_MSW,
                6 => StepType.APCI_STEP_FLASH_ERASE_CSW,
                7 => StepType.APCI_STEP_WRITING_CSW,
                8 => StepType.APCI_STEP_COMPLETING_CSW,
                9 => StepType.APCI_STEP_RESTARTING_MSW,
                10 => StepType.APCI_STEP_WRITING_DST,
                _ => throw new ArgumentOutOfRangeException()
            };

        public byte Reason { get; }
        public Apci.Function Function { get; }
        public Apci.ReturnCode ReturnCode { get; }

        private readonly byte stepType;
    }
}
