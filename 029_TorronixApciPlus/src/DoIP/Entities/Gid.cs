/*
 * Adds a 6-byte rule to PhysicalAddress for the DoIP GID, prints it as hyphen-separated hex, and
 * offers a Parse that returns a Gid.
 */
using System;
using System.Net.NetworkInformation;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Entities;

/// <summary>
/// The globally unique identification number for an entity. 
/// Used during vehicle identification.
/// </summary>
public class Gid : PhysicalAddress
{
    /// <summary>
    /// The base constructor runs before this length check, which rejects anything other than 6
    /// bytes.
    /// </summary>
    public Gid(byte[] data)
        : base(data)
    {
        if (data == null || data.Length != 6)
        {
            throw new ArgumentException("A GID must be 6 bytes");
        }
    }

    public override string ToString()
    {
        return FormattedArray<byte>.Format("{0:X2}", "-", GetAddressBytes());
    }

    /// <summary>
    /// Hides PhysicalAddress.Parse so callers get a Gid that has passed the 6-byte check.
    /// </summary>
    public static new Gid Parse(string gid)
    {
        var address = PhysicalAddress.Parse(gid);
        return new Gid(address.GetAddressBytes());
    }

    public override bool Equals(object comparand)
    {
        // Returns false for null and otherwise defers to the base comparison of address bytes.
        if (comparand == null) { return false; }
        return base.Equals(comparand);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
