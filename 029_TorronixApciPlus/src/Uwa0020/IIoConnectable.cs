/*
 * One call connecting over an IO protocol, returning its result as a short.
 */
namespace Torronix.ApciPlus.Uwa0020;

internal interface IIoConnectable
{
    short ConnectOnIoProtocol();
}
