/*
 * Builds the byte payload that sets flow control for a pair of incoming and outgoing CAN ids.
 */
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210
{
    interface IRp1210MessageFactory
    {
        byte[] GetSetFlowcontrolMessage(CanType canType, byte[] incommingCanId, byte incommingAe, byte[] outgoingCanId, byte outgoingAe, FlowControlItem fc);
    }
}
