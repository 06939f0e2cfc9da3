/*
 * Reserves a target address and returns a wait handle; pass the returned context back to
 * UnReserve.
 */
using System.Threading;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.ApplicationLayerBase
{
    public interface IReservable
    {
        WaitHandle Reserve(TAType taType, ushort ta, int priority, uint durationMs, out int context);

        void UnReserve(TAType taType, ushort ta, int context);
    }
}
