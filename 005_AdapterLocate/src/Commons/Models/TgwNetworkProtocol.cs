/*
 * Supplies the fixed DNS-SD service type string for the TGW protocol; this one ends in a root dot.
 */
using AdapterLocate.Commons.Interfaces;

namespace AdapterLocate.Commons.Models;

public class TgwNetworkProtocol : ITgwNetworkProtocol
{
    public string Protocol
    {
        get { return "_rp1210._tcp.local."; }
    }
}
