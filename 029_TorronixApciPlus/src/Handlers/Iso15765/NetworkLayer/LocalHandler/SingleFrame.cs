/*
 * A single-frame PDU, which carries the whole message after one PCI byte whose low nibble holds
 * the data length. One constructor builds the frame for sending from a given length. The other
 * parses received CAN data, where an address-extension byte, if used, comes before the PCI.
 */
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;

internal class SingleFrame : N_PDU
{
    public SingleFrame(AI n_ai, byte[] N_Data, byte SF_DL, bool usePadding, IIso15765AddressConverter converter)
       : base(n_ai, N_Data, usePadding, converter)
    {
        m_PCI = new byte[1];
        m_PCI[0] = 0x00;
        // The upper nibble stays 0 for the single-frame type, and the length is masked to 4 bits:
        // 5 gives 0x05, and 0x15 also gives 0x05.
        m_PCI[0] |= (byte)(SF_DL & 0x0F);

        if (dlc > 8)
        {
            State = PduState.NotValid;
        }
    }

    public SingleFrame(Identifier identifier, byte dlc, byte[] data, uint timeStamp, IIso15765AddressConverter converter)
       : base(identifier, data, timeStamp, false, converter)
    {
        int extension = AI.IsExtensionUsed ? 1 : 0;
        // The payload length comes from dlc, not from the PCI: dlc 8 with an extension byte gives
        // 8 - 1 - 1 = 6 bytes, copied from data[2] to data[7].
        int length = dlc - 1 - extension;
        if (length < 0 || data == null || dlc > data.Length)
        {
            m_N_Data = Array.Empty<byte>();
            m_PCI = new byte[1];
            // On a bad length the payload is empty, and the PCI is kept only if the data reaches
            // past the extension byte.
            if (data != null && data.Length > extension)
            {
                m_PCI[0] = data[extension];
            }
            State = PduState.NotValid;
            return;
        }
        m_N_Data = new byte[length];
        for (int i = 0; i < length; i++)
        {
            m_N_Data[i] = data[i + 1 + extension];
        }
        m_PCI = new byte[1];
        m_PCI[0] = data[extension];

        if (dlc > 8)
        {
            State = PduState.NotValid;
        }
    }

    public byte SF_DL => (byte)(m_PCI[0] & 0x0F);
}
