/*
 * Tester and server address pair, one entry per pending request.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400;

internal struct AddressPair(ushort tester, ushort server
)

{
    public ushort Tester = tester;

    public ushort Server = server;
}
