/*
 * Keeps a source address, a target address with its addressing type, and an optional extension
 * value. It gives them a total order, equality built on that order, a hex text form, and copies
 * with source and target exchanged for replies.
 */
namespace Torronix.ApciPlus.Utilities;

using System;

using Torronix.ApciPlus.Logging;

[Serializable]
// ReSharper disable once InconsistentNaming
public struct AI : IComparable<AI>, IEquatable<AI>
{
    private static readonly DoubleLog log = new(typeof(AI));

    private ushort sa;
    private ushort ta;
    private TAType taType;
    /// <summary>
    /// Null when no extension is used; AE and AEbyte cast it directly, so reading them while it is
    /// null throws InvalidOperationException, and callers check IsExtensionUsed first.
    /// </summary>
    private ushort? ae;

    public AI(ushort sa, ushort ta, TAType taType)
    {
        this.sa = sa;
        this.ta = ta;
        this.taType = taType;
        this.ae = null;
    }

    public AI(ushort sa, ushort ta, TAType taType, ushort ae)
    {
        this.sa = sa;
        this.ta = ta;
        this.taType = taType;
        this.ae = ae;
    }

    public ushort SA => sa;

    public ushort TA => ta;

    public TAType TAType => taType;

    public bool IsExtensionUsed => ae != null;

    public ushort AE => (ushort)ae;

    /// <summary>
    /// Keeps only the low byte, e.g. a ta of 0x1234 gives 0x34.
    /// </summary>
    public byte TAbyte => (byte)ta;
    public byte SAbyte => (byte)sa;

    public byte AEbyte => (byte)ae;

    /// <summary>
    /// Orders by sa, then taType, then ta; a value without extension sorts before one with, and two
    /// without are equal there.
    /// </summary>
    public int CompareTo(AI other)
    {
        if (sa != other.sa)
            return sa.CompareTo(other.sa);

        if (taType != other.taType)
            return taType.CompareTo(other.taType);

        if (ta != other.ta)
            return ta.CompareTo(other.ta);

        if ((ae != null) && (other.ae == null))
            return 1;
            
        if ((ae == null) && (other.ae != null))
            return -1;
            
        if (ae == null)
            return 0;

        return ((UInt16) ae).CompareTo(other.ae);
    }

    public bool Equals(AI other)
    {
        return CompareTo(other) == 0;
    }

    public override string ToString()
    {
        string s = $"{sa:x2} {(taType == TAType.Physical ? "PHYS" : "FUNC")} {ta:x2}";
        if (ae != null) {
            s += $",{ae:x2}";
        }

        return s;
    }
    /// <summary>
    /// Works on a copy, so this instance is unchanged; taType and the extension carry over.
    /// </summary>
    public AI Swap()
    {
        AI ai = this;
        ai.sa = ta;
        ai.ta = sa;
        return ai;
    }

    /// <summary>
    /// The new SA is the argument while the old SA becomes the TA, and the reply uses the
    /// physical TA type.
    /// </summary>
    internal AI Swap(ushort ta)
    {
        if (taType != TAType.Functional)
            throw new ArgumentException("Swap with TA only applies for functional addressing");
        AI ai = this;
        ai.sa = ta;
        ai.ta = sa;
        ai.taType = TAType.Physical;
        return ai;
    }
}
