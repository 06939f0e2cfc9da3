/*
 * Models a vehicle identification response. The payload holds the VIN in bytes 0–16, the logical
 * address in 17–18, the EID in 19–24, the GID in 25–30, the further-action byte at 31 and an
 * optional sync status at 32. When the VIN, EID or GID field is all 0x00 or all 0xFF, it is
 * reported as missing: an empty string for the VIN and null for the EID or GID. The build
 * constructors write the fields in this order.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages;

/// <summary>
/// DoIP vehicle announcement message.
/// </summary>
public class VehicleIdentificationResponse : DoipMessageBase
{
    /// <summary>
    /// 17 + 2 + 6 + 6 + 1 = 32 bytes; the sync status byte is optional.
    /// </summary>
    private const uint ThisPayloadMinLength = 32;

    static readonly DoubleLog Log = new(typeof(VehicleIdentificationResponse));

    public VehicleIdentificationResponse(byte[] data)
        : base(data, PayloadType.VehicleIdentificationResponse, ThisPayloadMinLength)
    {

    }

    public VehicleIdentificationResponse(string vin, ushort logicalAddress, Eid eid, Gid gid, byte furtherActionRequired)
        : base(PayloadType.VehicleIdentificationResponse, CreatePayload(vin, logicalAddress, eid, gid, furtherActionRequired))
    {

    }

    public VehicleIdentificationResponse(string vin, ushort logicalAddress, Eid eid, Gid gid, byte furtherActionRequired, byte syncStatus)
        : base(PayloadType.VehicleIdentificationResponse, CreatePayload(vin, logicalAddress, eid, gid, furtherActionRequired, syncStatus))
    {

    }

    public string Vin
    {
        get
        {
            var vinBytes = PayloadToByteArray(0, 17);
            if (!IsInvalidValue(vinBytes))
            {
                return System.Text.Encoding.Latin1.GetString(vinBytes);
            }

            // An unset VIN gives an empty string, whereas unset EID and GID fields give null.
            return string.Empty;
        }
    }

    public ushort LogicalAddress { get { return PayloadToUint16(17); } }

    public Eid? Eid
    {
        get
        {
            byte[] bytes = PayloadToByteArray(19, 6);
            return IsInvalidValue(bytes) ? null : new Eid(bytes);
        }
    }

    public Gid? Gid
    {
        get
        {
            byte[] bytes = PayloadToByteArray(25, 6);
            return IsInvalidValue(bytes) ? null : new Gid(bytes);
        }
    }

    public byte FurtherActionRequired { get { return PayloadToByte(31); } }

    /// <summary>
    /// Needs at least 33 bytes; a 32-byte payload has no sync status.
    /// </summary>
    public byte? SyncStatus => PayloadLength < 33 ? null : PayloadToByte(32);


    static List<byte> CreatePayload(string vin, ushort logicalAddress, Eid eid, Gid gid, byte furtherActionRequired,
                                    byte syncStatus)
    {
        var list = CreatePayload(vin, logicalAddress, eid, gid, furtherActionRequired);
        // Appended after the further-action byte, so it lands at index 32.
        list.Add(syncStatus);

        return list;
    }

    static List<byte> CreatePayload(string vin, ushort logicalAddress, Eid eid, Gid gid, byte furtherActionRequired)
    {
        List<byte> list = [];
        // VinToBytes rejects any VIN that does not encode to 17 bytes, which keeps the later
        // offsets correct.
        list.AddRange(VinToBytes(vin));
        list.AddRange(ToBytes(logicalAddress));
        list.AddRange(eid.GetBytes());
        list.AddRange(gid.GetAddressBytes());
        list.Add(furtherActionRequired);

        return list;
    }

    static IEnumerable<byte> VinToBytes(string vin)
    {
        var result = System.Text.Encoding.Latin1.GetBytes(vin);
        if (result.Length != 17)
        {
            throw new ArgumentException("The VIN must be 17 characters.");
        }

        return result;
    }

    /// <summary>
    /// True only when every byte equals the first byte and that byte is 0x00 or 0xFF. For example,
    /// six 0xFF bytes give true, 0xFF followed by 0x00 gives false, and a first byte of 0x12 gives
    /// false at once.
    /// </summary>
    static bool IsInvalidValue(byte[] bytes)
    {
        if (bytes[0] == 0x00 || bytes[0] == 0xff)
        {
            for (int i = 1; i < bytes.Length; ++i)
            {
                if (bytes[0] != bytes[i])

                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }
}
