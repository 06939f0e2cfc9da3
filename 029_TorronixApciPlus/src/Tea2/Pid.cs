/*
 * Byte constants for identifier values; because they are const fields, they are copied into
 * callers at compile time.
 */
namespace Torronix.ApciPlus.Tea2
{
    public static class Pid
    {
        public const byte GlobalRequest = 0x00;
        public const byte SpecificRequest = 0x80;
        public const byte MultiSection = 0xC0;
        public const byte DiagnosticCodesAndCounts = 0xC2;
        public const byte DiagnosticData = 0xC3;
        public const byte DiagnosticDataReply = 0xC4;
        public const byte SwId = 0xEA;
        public const byte HwId = 0xF3;
        /// <summary>
        /// Pid.Pcmd is this byte constant, which is distinct from the Pcmd enum in the same
        /// namespace.
        /// </summary>
        public const byte Pcmd = 0xFE;
        public const byte Page2 = 0xFF;
    }
}
