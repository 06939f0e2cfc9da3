using Torronix.ApciPlus.Tea2;

namespace Torronix.ApciPlus.ApciPorted
{
    /// <summary>
    /// Frame fields of the ported parameter reads and writes: the PID 254 frames to and from the
    /// unit and the reply command bytes that tell the replies apart.
    /// </summary>
    internal static class ApciProperties
    {
        internal enum MessageAddressing
        {
            /// <summary>PID 254, a proprietary frame addressed to the unit.</summary>
            MessageToECU = 0xFE
        }

        // Reply filter: from the unit, PID 254, addressed to the tester (MID 172), any PPID.
        internal const int Eks_Ecu_Device = (int)MessageAddressing.MessageToECU;
        internal const int J1939_Ext_Prop_B_PDU1 = 0xAC;
        internal const int MessageReservedSam = 9999;

        // Reply command bytes.
        internal const int MsgIdGenericOk = (int)Pcmd.Acknowledge;
        internal const int MessageIdMemoryAccessFailed = (int)Pcmd.CommandReject;
        internal const int MsgIdNvDataSuccessfullyRead = (int)Pcmd.RespReadEeprom;
        internal const int MsgIdExtNvDataSuccessfullyRead = (int)Pcmd.RespRead3ByteRam;
    }
}
