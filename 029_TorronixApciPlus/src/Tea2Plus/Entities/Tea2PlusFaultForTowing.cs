using Torronix.ApciPlus.Communication.Iso11992.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using DtcSeverity = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DtcSeverity;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Identifies a fault for Tea2Plus nodes with additional parameters for towing.
    /// </summary>
    internal class Tea2PlusFaultForTowing : Tea2PlusFault
    {
        internal DtcSeverity DtcSeverity { get; }

        internal DtcFunctionalUnit DtcFunctionalUnit { get; }

        internal Tea2PlusNodeId GatewayAddress { get; }

        /// <summary>
        /// Convenience constructor using ISO 11992 enum types as arguments.
        /// </summary>
        internal Tea2PlusFaultForTowing(Tea2PlusNodeId nodeId, Dtc dtc, DtcStatusByte dtcStatus, DtcSeverity dtcSeverity, DtcFunctionalUnit dtcFunctionalUnit, Tea2PlusNodeId gatewayAddress) : this(nodeId, dtc, dtcStatus, (byte)dtcSeverity, (byte)dtcFunctionalUnit, gatewayAddress) { }

        /// <summary>
        /// Primary constructor using raw byte values as arguments.
        /// </summary>
        internal Tea2PlusFaultForTowing(Tea2PlusNodeId nodeId, Dtc dtc, DtcStatusByte dtcStatus, byte dtcSeverityByte, byte dtcFunctionalUnit, Tea2PlusNodeId gatewayAddress) : base(nodeId, dtc, dtcStatus) {
            // Clear byte in case reserved byte has gotten content, as defined in ISO 14229
            dtcSeverityByte &= 0xE0;
            
            // Only the top three bits survive the mask, so 0x6F becomes 0x60. A masked value with
            // no matching DtcSeverity member is stored as NoSeverityAvailable rather than as an
            // undefined enum value.
            if (System.Enum.IsDefined(typeof(DtcSeverity), (DtcSeverity)dtcSeverityByte))
                DtcSeverity = (DtcSeverity)dtcSeverityByte;
            else 
                DtcSeverity = DtcSeverity.NoSeverityAvailable;
            
            // The functional unit byte is not masked. Any value without a DtcFunctionalUnit member
            // is stored as Reserved.
            if (System.Enum.IsDefined(typeof(DtcFunctionalUnit), (DtcFunctionalUnit)dtcFunctionalUnit))
                DtcFunctionalUnit = (DtcFunctionalUnit)dtcFunctionalUnit;
            else
                DtcFunctionalUnit = DtcFunctionalUnit.Reserved;

            GatewayAddress = gatewayAddress;
        }

        /// <summary>
        /// Implementation of <see cref="object.ToString" />
        /// </summary>
        public override string ToString()
        {
            // Same text as the base fault, so severity, functional unit and gateway do not appear
            // in it.
            return this.Id.ToString();
        }
    }
}
