/*
 * Sets block size and minimum separation time together in one call.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    internal interface IGenericFlowControl
    {
        void Change(byte blockSize, byte separationTimeMin);
    }
}
