/*
 * Outgoing message: SendMessage passes Rp1210Data and Size to the driver.
 */
namespace Torronix.ApciPlus.Handlers.Common.RP1210
{
    internal abstract class Rp1210TxMsg
    {
        public abstract byte[] Rp1210Data { get; }

        public abstract int Size { get; }
    }
}
