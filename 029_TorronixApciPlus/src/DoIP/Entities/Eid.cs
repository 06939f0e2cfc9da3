/*
 * Wraps the 6-byte EID of a DoIP entity. Equality compares the bytes, GetBytes hands out copies,
 * and ToString and Parse use hyphen-separated hex.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Torronix.ApciPlus.Utilities;


namespace Torronix.ApciPlus.DoIP.Entities;

/// <summary>
/// Eid (according to ISO 13400-2) is a 6 byte identifier of a DoIP entity.
/// </summary>
public class Eid
{
    readonly byte[] bytes;

    public Eid(byte[] data)
    {
        if (data == null || data.Length != 6)
        {
            throw new ArgumentException("An EID must be 6 bytes");
        }
        // Keeps the caller's array without copying it.
        this.bytes = data;
    }

    public byte[] GetBytes()
    {
        // Returns a copy, so callers cannot change the stored bytes through it.
        return this.bytes.ToArray();
    }

    public override string ToString()
    {
        // Gives two uppercase hex digits per byte, joined by '-'.
        return FormattedArray<byte>.Format("{0:X2}", "-", GetBytes());
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as Eid);
    }

    public bool Equals(Eid other)
    {
        if (other == null)
        {
            return false;
        }

        return this.bytes.SequenceEqual(other.bytes);
    }

    public override int GetHashCode()
    {
        // Stays consistent with Equals, because equal byte sequences always share their first
        // byte.
        return this.bytes[0];
    }

    public static Eid Parse(string eid)
    {
        // PhysicalAddress.Parse reads the text; the constructor then rejects any result that is
        // not 6 bytes.
        var address = PhysicalAddress.Parse(eid);
        return new Eid(address.GetAddressBytes());
    }
}
