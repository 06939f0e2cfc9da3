/*
 * Lists the RP1210 connect parameters that apply to a given protocol.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.GenericRp1210
{
    interface IRp1210Settings
    {
        List<Rp1210ConnectParameter> GetRp1210ConnectParameters(IProtocol protocol);
    }
}
