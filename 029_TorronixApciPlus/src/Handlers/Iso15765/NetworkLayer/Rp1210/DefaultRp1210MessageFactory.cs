/*
 * Packs a flow control setup for the RP1210 set-flow-control command into 13 bytes: CAN type,
 * incoming CAN ID and address extension, outgoing CAN ID and address extension, block size, then
 * STmin.
 */
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210;

internal class DefaultRp1210MessageFactory : IRp1210MessageFactory
{
    public byte[] GetSetFlowcontrolMessage(CanType canType, byte[] incommingCanId, byte incommingAe, byte[] outgoingCanId, byte outgoingAe,
        FlowControlItem fc)
    {
        var data = new byte[13];
        data[0] = (byte)canType;
        // Both ID arrays must hold at least four bytes. Each is written in reversed order, so
        // {0x18,0xDA,0xF1,0x10} lands as 10 F1 DA 18.
        for (var i = 0; i < 4; i++)
        {
            data[1 + i] = incommingCanId[3 - i];
        }
        data[5] = incommingAe;
        for (var i = 0; i < 4; i++)
        {
            data[6 + i] = outgoingCanId[3 - i];
        }

        data[10] = outgoingAe;
        data[11] = fc.BlockSize;
        data[12] = fc.SeparationTimeMin;
        return data;
    }
}
