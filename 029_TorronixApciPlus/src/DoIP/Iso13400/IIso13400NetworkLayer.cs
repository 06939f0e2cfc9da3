/*
 * DoIP network layer. Request sends data from sa to ta, physically or functionally, and the
 * Confirm and Indication events report outcomes and incoming data.
 */
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    internal interface IIso13400NetworkLayer
    {
        event IndicationDelegate Indication;
        event ConfirmDelegate Confirm;

        void Request(ushort sa, ushort ta, DoIp_TaType taType, byte[] messageData, uint length);

        bool IsConnected { get; }
        IHardwareStatus HardwareStatus { get; }
    }
}
