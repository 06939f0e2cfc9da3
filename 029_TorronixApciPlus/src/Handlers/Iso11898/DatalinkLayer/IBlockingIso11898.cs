/*
 * Sends one CAN frame, given its identifier, length code and data, and returns the result
 * synchronously.
 */
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;

namespace Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer
{
    interface IBlockingIso11898
    {
        RequestResult BlockingRequestConfirm(Identifier identifier, byte dlc, byte[] data);
    }
}
