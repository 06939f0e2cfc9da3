/*
 * Reconnects after a bus-off condition; the boolean reports the outcome.
 */
namespace Torronix.ApciPlus.Handlers.Common
{
    interface IBussOffHandler
    {
        bool ReconnectIfBusOff();
    }
}
