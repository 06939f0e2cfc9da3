/*
 * Models a vehicle identification request whose payload is a 17-byte Latin-1 VIN. One constructor
 * parses received bytes and the other encodes a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.DoIP.Entities;


namespace Torronix.ApciPlus.DoIP.Iso13400.Messages;

/// <summary>
/// DoIP request message for vehicle identification request response.
/// </summary>
internal class VehicleIdentificationRequestWithVin : DoipMessageBase
{
    private const uint ThisPayloadMinLength = 17;


    public VehicleIdentificationRequestWithVin(byte[] data)
        : base(data, PayloadType.VehicleIdentificationRequestVin, ThisPayloadMinLength)
    {

    }

    public VehicleIdentificationRequestWithVin(string vin)
        : base(PayloadType.VehicleIdentificationRequestVin, VinToBytes(vin).ToList())
    {

    }

    /// <summary>
    /// Decodes only bytes 0–16, even when the payload is longer.
    /// </summary>
    public string Vin { get { return Encoding.Latin1.GetString(PayloadToByteArray(0, 17)); } }

    private static IEnumerable<byte> VinToBytes(string vin)
    {
        // Latin-1 gives one byte per character, so the byte-length check matches a 17-character
        // VIN.
        var result = Encoding.Latin1.GetBytes(vin);
        if (result.Length != 17)
        {
            throw new ArgumentException("The VIN must be 17 characters.");
        }
        return result;
    }
}
