/*
 * Supplies the fixed DNS-SD service type string for the SOVD protocol.
 */
using AdapterLocate.Commons.Interfaces;

namespace AdapterLocate.Commons.Models;

public class SovdNetworkProtocol : ISovdNetworkProtocol
{
    public string Protocol
    {
        get { return "_sovd._tcp.local"; }
    }
}
