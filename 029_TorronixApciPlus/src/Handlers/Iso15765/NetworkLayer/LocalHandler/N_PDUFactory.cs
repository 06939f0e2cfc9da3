using System.Linq;
using Torronix.ApciPlus.Communication.Iso11898;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    /// <summary>
    /// Turns one received CAN frame into the matching N_PDU type, or returns null when the frame is
    /// empty, malformed or not addressed here.
    /// </summary>
    internal class N_PDUFactory
    {
        public static N_PDU Create(Identifier identifier, byte dlc, byte[] data, uint timeStamp, IIso15765AddressConverter converter)
        {
            if (dlc == 0 || data == null || data.Length == 0)
            {
                // Could not create N_PDU message from received CAN message.
                return null;
            }
            N_PDU pdu;
            // The extension byte has to be detected from the identifier before the PCI byte can be
            // located.
            int mixedAddressingLength = UsesMixedAddressing(identifier) ? 1 : 0;
            // There must be at least one byte past any extension byte to hold the PCI.
            if (data.Length < mixedAddressingLength + 1)
            {
                // Could not create N_PDU message from received CAN message.
                return null;
            }
            // An unknown high nibble gives null, so the frame is ignored.
            switch ((N_PCItype)(data[mixedAddressingLength] >> 4))
            {
                case N_PCItype.SingleFrame:
                    pdu = new SingleFrame(identifier, dlc, data, timeStamp, converter);
                    break;
                case N_PCItype.FirstFrame:
                    pdu = new FirstFrame(identifier, dlc, data, timeStamp, converter);
                    break;
                case N_PCItype.ConsecutiveFrame:
                    pdu = new ConsecutiveFrame(identifier, dlc, data, timeStamp, converter);
                    break;
                case N_PCItype.FlowControl:
                    pdu = new FlowControlFrame(identifier, dlc, data, timeStamp, converter);
                    break;
                default:
                    pdu = null;
                    break;
            }

            // Only the address and protocol checks have run by this point, so a frame that passes
            // can still carry a wrong length.
            if (pdu != null && pdu.State == N_PDU.PduState.NotValid)
            {
                // NotValid is used for messages that are not for me.
                // Only the address and the protocol information has been checked by then.
                return null;
            }
            return pdu;
        }

        /// <summary>
        /// Only the byte 3 of an extended 29 bit Id is checked by this method.
        /// </summary>
        /// <param name="identifier">A ISO 15765-2 CAN identifier.</param>
        /// <returns>True if mixed addressing is used.</returns>
        private static bool UsesMixedAddressing(Identifier identifier)
        {
            // Remote Diagnostic Server (RDS) - DST 3 - SRC 2
            // Physical	
            // 0x18 CE F2 F1 (DST SRC)
            // 0x18 CD F1 F2
            // 0x18 CD F2 F1

            var idPriority = (byte)((((identifier.BaseIdentifier << 18) | (int)(identifier.IdentifierExtension & 0x3FFFF)) >> 16) & 0xFF);
            return (idPriority == 0xCD) || (idPriority == 0xCE);
        }
    }
}
