/*
 * Models a vehicle identification request that carries a 6-byte EID as its entire payload, either
 * parsed from received bytes or built from an Eid.
 */
using System.Linq;
using Torronix.ApciPlus.DoIP.Entities;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages;

/// <summary>
/// DoIP request message for vehicle identification request response.
/// </summary>
internal class VehicleIdentificationRequestWithEid : DoipMessageBase
{
    private const uint ThisPayloadMinLength = 6;


    public VehicleIdentificationRequestWithEid(byte[] data)
        : base(data, PayloadType.VehicleIdentificationRequestEid, ThisPayloadMinLength)
    {

    }

    public VehicleIdentificationRequestWithEid(Eid eid)
        : base(PayloadType.VehicleIdentificationRequestEid, eid.GetBytes().ToList())
    {

    }

    /// <summary>
    /// Builds a new Eid from payload bytes 0–5 on each read.
    /// </summary>
    public Eid Eid { get { return new Eid(PayloadToByteArray(0, 6)); } }
}
