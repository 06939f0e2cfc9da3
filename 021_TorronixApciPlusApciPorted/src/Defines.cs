using Torronix.ApciPlus.Tea2;

namespace Torronix.ApciPlus.ApciPorted
{
    /// <summary>
    /// J1587 frame constants of the ported test commands. A frame is laid out as [sender MID, PID,
    /// receiver MID, count, command, data...], the same layout the other handlers write as literals.
    /// </summary>
    internal static class Defines
    {
        /// <summary>The tester's MID (172), first byte of every request.</summary>
        public const byte PCMD_TESTER = 0xAC;

        /// <summary>PID 254, the proprietary frame addressed to the actual ECU.</summary>
        public const byte BID_ACTECU = 0xFE;

        /// <summary>Priority of the test frames; the other handlers send with priority 1 too.</summary>
        public const byte UPT = 1;

        /// <summary>
        /// Passed in the reply filters' PPID place as the wait between messages; 9999 is the
        /// filter's wildcard, so replies are told apart by their command byte alone.
        /// </summary>
        public const ushort J1587_INTERMESSAGE_TIMEOUT = 9999;

        // Reply command bytes.
        public const byte PCMD_ACK_F1 = 0xF1;
        public const byte PCMD_NAK = (byte)Pcmd.CommandReject;

        // Request command bytes.
        public const byte RESID_EXECUTE_TEST = 0x60;
        public const byte RESID_GET_TEST_RESULT = 0x61;
        public const byte RESID_CONTROL_OUTPUT = 0x62;
        public const byte RESID_GET_STATUS_INPUT = 0x63;
        public const byte PCMD_APCI_IN_DATA_RESPONSE_REQUEST = 0x64;
        public const byte PCMD_RESET = 0x66;

        // Response codes handed back to the caller; 0 is taken as done by the test requests.
        public const byte RESPONSE_COMMAND_ACCEPTED = 0;
        public const byte RESPONSE_COMMAND_UNKNOWN = 1;
        public const byte RESPONSE_COMMAND_UNSUPPORTED = 2;

        /// <summary>The count byte holds the command plus the data, so at most 254 data bytes go out.</summary>
        public const int MAX_EXCHANGE_DATA_IN_DATA_LENGTH = 254;

        /// <summary>Size of the out buffer the reply data is copied into.</summary>
        public const int MAX_EXCHANGE_DATA_OUT_DATA_LENGTH = 256;
    }
}
