using System;
using System.Globalization;
using System.Text;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

/// <summary>
/// Represents 3-byte DTC (3-byte failure code) define by the ISO 14229 standard (AUTOSAR).
/// </summary>
[Serializable]
public struct Dtc : IApciPlusXmlSerializable, IEquatable<Dtc>
{
    #region operators==(dtc), !=, fields
    /// <summary>
    /// Constant that is used to report information on all <see cref="Dtc">DTCs</see>
    /// (either supported, stored in memory or currently failed DTCs)
    /// to the client.
    /// </summary>
    public const uint AllDtcs = 0x00FFFFFF;

    #region DTC Byte Variables with get, set.
    /// <summary>
    /// Cached hash; every byte setter passes it to HashCodeHelper.Guard before storing. Copies of
    /// the struct carry the cache with them.
    /// </summary>
    private int? storedHashCode = null;
    private byte highByte;
    private byte middleByte;
    private byte lowByte;

    /// <summary>
    /// Compares the three bytes only; the cached hash plays no part.
    /// </summary>
    public bool Equals(Dtc other)
    {
        return highByte == other.highByte && middleByte == other.middleByte && lowByte == other.lowByte;
    }

    public override bool Equals(object obj)
    {
        if (obj is Dtc)
        {
            var other = (Dtc)obj;
            return Equals(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Computed from the three bytes on first call and cached in this copy of the struct; later
        // calls return the cached value.
        return storedHashCode ??= HashCode.Combine(highByte, middleByte, lowByte);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Dtc"/> class.
    /// </summary>
    public Dtc(byte highByte, byte middleByte, byte failureTypeByte)
    {
        // Fields are assigned before the property setters run, so the setters pass Guard a null
        // cache.
        storedHashCode = null;
        this.highByte = 0;
        this.middleByte = 0;
        lowByte = 0;
        HighByte = highByte;
        MiddleByte = middleByte;
        LowByte = failureTypeByte;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Dtc"/> class.
    /// </summary>
    /// <param name="dtc"></param>
    public Dtc(uint dtc)
    {
        storedHashCode = null;
        highByte = 0;
        middleByte = 0;
        lowByte = 0;
        // Bits 16-23, 8-15 and 0-7 become the three bytes; higher bits are dropped. 0x12345678
        // gives 0x34, 0x56, 0x78.
        HighByte = (byte)(dtc >> 16);
        MiddleByte = (byte)(dtc >> 8);
        LowByte = (byte)dtc;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Dtc"/> class.
    /// </summary>
    /// <param name="systemCodeCategory">
    /// This paramater represents a DTC category and consecutive
    /// number. This paramater can have the values P0, P1, P2, P3,
    /// C0, C2, C3, B0, B1, B2, B3, U0, U1, U2 and U3.
    /// </param>
    /// <param name="consecutiveValue">
    /// This paramater represents a DTC value within the category from
    /// 0 through 4095 decimal.
    /// </param>
    public Dtc(string systemCodeCategory, ushort consecutiveValue, byte failureTypeByte)
    {
        storedHashCode = null;
        highByte = 0;
        middleByte = 0;
        lowByte = 0;
        HighByte = CalculateHighByte(systemCodeCategory, consecutiveValue);
        // MiddleByte takes the low 8 bits of consecutiveValue; bits 8-11 go into the low nibble of
        // HighByte.
        MiddleByte = (byte)(consecutiveValue & 0x00ff);
        LowByte = failureTypeByte;
    }

    /// <summary>
    /// The letter sets bits 6-7 (P 0, C 1, B 2, U 3), the digit bits 4-5 and consecutiveValue bits
    /// 8-11 go to bits 0-3. "C1" with 0x123 gives 0x40 | 0x10 | 0x01 = 0x51. Letters are
    /// case-sensitive.
    /// </summary>
    private static byte CalculateHighByte(string category, ushort consecutiveValue)
    {
        byte ret = 0;
        string category2 = category.Trim();

        if (category2.Length != 2)
        {
            // After trimming, exactly one letter and one digit are required.
            throw new ArgumentException("Invalid length of Code Category", "systemCodeCategory");
        }
        // Values above 0x0FFF (4095) are rejected rather than truncated.
        if ((consecutiveValue & 0xf000) != 0)
        {
            throw new ArgumentException("Consecutive value is too large", "consecutiveValue");
        }

        switch (category2[0])
        {
            case 'C':
                ret = (byte)0x40;
                // Each letter sets its bits, then shares the digit handling in case 'P'; P leaves
                // bits 6-7 at 0.
                goto case 'P';
            case 'B':
                ret = (byte)0x80;
                goto case 'P';
            case 'U':
                ret = (byte)0xc0;
                goto case 'P';
            case 'P':
                {
                    byte typeDigit;

                    // The second character must be a digit 0-3; anything else, including 4-9,
                    // throws.
                    if (!byte.TryParse(category2.Substring(1),out typeDigit))
                    {
                        throw new ArgumentException("Invalid Code Category", "systemCodeCategory");
                    }
                    if (typeDigit > 3)
                    {
                        throw new ArgumentException("Invalid Code Category", "systemCodeCategory");
                    }
                    ret |= (byte)(typeDigit << 4);
                    ret |= (byte)((consecutiveValue & 0x0f00) >> 8);
                    break;
                }
            default:
                throw new ArgumentException("Invalid Code Category", "systemCodeCategory");
        }
        return ret;
    }

    #region Calculation of retreived values (DisplayValues)
    /// <summary>
    /// Matching to definition in 14229-1: Failure Record Identifier represents the failure
    /// through an identifier transmitted by the server
    /// </summary>
    public ushort FailureComponentIdentifier
    {
        // HighByte and MiddleByte as one 16-bit value; 0x51 and 0x23 give 0x5123.
        get { return (ushort)((HighByte << 8) | MiddleByte); }
    }

    /// <summary>
    /// Retrieves the value for display.
    /// Example: Returns C0001 for matching failures for the given DTC.
    /// </summary>
    public string FailureComponentIdentifierDisplayValue
    {
        get
        {
            return ToCodedString(FailureComponentIdentifier);
        }
    }

    /// <summary>
    /// Recieve the failure code in display format.
    /// </summary>
    /// <param name="faultCode"></param>
    /// <returns></returns>
    private string ToCodedString(ushort faultCode)
    {
        // The top nibble chooses letter and digit: 0-3 P, 4-7 C, 8-11 B, 12-15 U, digit being the
        // nibble minus the letter's base. 0x5123 gives "C1" then "123", so "C1123". The low 12
        // bits are read from FailureComponentIdentifier, the value the only caller passes.
        int firstSignal = (faultCode & 0xf000) >> 12;
        int faultCodeValue = FailureComponentIdentifier & 0x0FFF;
        StringBuilder sb = new StringBuilder();
        if (firstSignal < 4)
        {
            sb.Append('P');
            sb.Append(string.Format("{0:X1}", firstSignal));
        }
        else if (firstSignal < 8)
        {
            sb.Append('C');
            sb.Append(string.Format("{0:X1}", firstSignal - 4));
        }
        else if (firstSignal < 12)
        {
            sb.Append('B');
            sb.Append(string.Format("{0:X1}", firstSignal - 8));
        }
        else
        {
            sb.Append('U');
            sb.Append(string.Format("{0:X1}", firstSignal - 12));
        }
        sb.Append(string.Format("{0:X3}", faultCodeValue));
        return sb.ToString();
    }
    #endregion

    /// <summary>
    /// Matching to definition in 14229-1: failure category represents the general failure
    /// as defined by ISO15031-6 available in lowByte (#3 byte)
    /// </summary>
    public byte FailureCategory
    {
        // Upper nibble of LowByte, 0-15; LowByte 0x9A gives 9.
        get { return (byte)(LowByte >> 4); }
    }
    /// <summary>
    /// Matching to definition in 14229-1: Failure subtype represents the 
    /// failure record type as defined by ISO 14229-1.
    /// Defines byte used to indicate status of DTC as defined in lowByte (#3 byte)
    /// </summary>
    public byte FailureSubType
    {
        // Lower nibble of LowByte; 0x9A gives 0x0A.
        get { return (byte)(LowByte & 0x0F); }
    }

    /// <summary>
    /// Matching to definition in 14229-1: Failure Type represents the description of
    /// the failure, not the syntax of the failure. Available in lowByte
    /// Failure type byte; FMI for J1939, register value for other diag formats	
    /// </summary>
    public byte FailureTypeByte
    {
        get { return LowByte; }
        set { LowByte = value; }
    }

    #endregion
    #region IComparable Members

    /// <summary>
    /// Returns the DTC as a hexadecimal string.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Six lower-case hex digits after 0x, e.g. "0x512311"; WriteXml uses upper case without
        // the prefix.
        return string.Format("0x{0:x2}{1:x2}{2:x2}", HighByte, MiddleByte, LowByte);
    }

    #region Operators
    /// <summary>
    /// Same three-byte comparison as Equals(Dtc).
    /// </summary>
    public static bool operator ==(Dtc a, Dtc b)
    {
        return a.HighByte == b.HighByte && a.MiddleByte == b.MiddleByte && a.LowByte == b.LowByte;
    }

    public static bool operator !=(Dtc a, Dtc b)
    {
        return !(a == b);
    }
    #endregion
    #endregion
    #region MEMBER VARIABLES FOR GET SET
    /// <summary>
    /// HighByte
    /// Represents the DTC Byte #1
    /// </summary>
    public byte HighByte { get => highByte;
        // The stored value is what Guard returns for the cached hash and the new byte.
        set => highByte = HashCodeHelper.Guard(storedHashCode, value); }
    /// <summary>
    /// MiddleByte
    /// Represents the DTC Byte #2
    /// </summary>
    public byte MiddleByte { get => middleByte;
        set => middleByte = HashCodeHelper.Guard(storedHashCode, value); }
    /// <summary>
    /// LowByte
    /// Represents the DTC Byte #3
    /// </summary>
    internal byte LowByte { get => lowByte;
        // Internal; outside the assembly this byte is read and written through FailureTypeByte.
        set => lowByte = HashCodeHelper.Guard(storedHashCode, value); }
    #endregion
    #region Convenient methods
    /// <summary>
    /// System Category
    /// </summary>
    public byte SystemCategory
    {
        get
        {
            // Upper nibble of HighByte; HighByte 0x51 gives 5.
            return (byte)((HighByte & 0xf0) >> 4);
        }
        set
        {
            // Only 0-15 are accepted; the low nibble of HighByte, bits 8-11 of the consecutive
            // number, is kept.
            if ((value & 0xf0) != 0)
            {
                throw new ArgumentException("SystemCategory value is too large.", "SystemCategory");
            }
            // Clearing then setting the nibble goes through the HighByte setter twice.
            HighByte &= 0x0f;
            HighByte |= (byte)((value & 0x0f) << 4);
        }
    }
    /// <summary>
    /// Consecutive Number
    /// </summary>
    public ushort ConsecutiveNumber
    {
        get
        {
            // 12 bits from the low nibble of HighByte and all of MiddleByte; 0x51 and 0x23 give
            // 0x123.
            return (ushort)(((HighByte & 0x0f) << 8) | MiddleByte);
        }
        set
        {
            // Values above 0x0FFF throw; SystemCategory in the upper nibble of HighByte is kept.
            if ((value & 0xf000) != 0)
            {
                throw new ArgumentException("ConsecutiveNumber value is too large.", "ConsecutiveNumber");
            }
            HighByte &= 0xf0;
            HighByte |= (byte)((value & 0x0f00) >> 8);
            MiddleByte = (byte)(value & 0x00ff);
        }
    }
    #endregion
    #endregion

    #region IXMLSerializable  Members

    void IApciPlusXmlSerializable.ReadXml(System.Xml.XmlReader reader)
    {
        string dtcValue = null;
        // Reads a "dtc" attribute on an element, or the content of the current attribute; any
        // other node type leaves the Dtc unchanged.
        if (reader.NodeType == System.Xml.XmlNodeType.Element)
        {
            dtcValue = reader.GetAttribute("dtc");
        }
        else if (reader.NodeType == System.Xml.XmlNodeType.Attribute)
        {
            dtcValue = reader.ReadContentAsString();
        }
        else return;

        // A missing or unparsable value leaves all bytes as they were; bits above 23 are dropped.
        // "512311" gives 0x51, 0x23, 0x11.
        if (uint.TryParse(dtcValue, NumberStyles.HexNumber, null, out uint value))
        {
            HighByte = (byte)(value >> 16);
            MiddleByte = (byte)(value >> 8);
            LowByte = (byte)value;
        }
    }

    void IApciPlusXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
    {
        // Writes only while an attribute or element is open; in any other write state nothing is
        // written.
        if (writer.WriteState == System.Xml.WriteState.Attribute || writer.WriteState == System.Xml.WriteState.Element)
        {
            uint value = (uint)HighByte << 16 | (uint)MiddleByte << 8 | LowByte;
            // Six upper-case hex digits without prefix; 0x51, 0x23, 0x11 gives "512311", which
            // ReadXml parses back.
            writer.WriteString(string.Format("{0:X6}", value));
        }
    }

    #endregion
}
