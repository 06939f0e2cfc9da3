/*
 * Encodes and decodes normal addressing on 29-bit CAN identifiers against a configurable pattern.
 * The pattern fixes the identifier bits above the 0x0001FFFF range. A frame decodes only when its
 * bits from 0x00020000 upward equal the pattern; the 0x00010000 bit, the SA byte and the TA byte
 * then give the target type and the addresses. Encoding works the other way and never produces
 * data bytes. The pattern also supplies the address filter and the text returned by ToString.
 */
using System;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

public class Iso15765NormalExtendedAddressFormat : IIso15765AddressFormat, ICloneable
{
  private Identifier pattern;

  public Identifier Pattern
  {
    get => this.pattern;
    private set
    {
      // Must be zero
      const uint BitsThatMustBeZero = MaskBit0to16;
      // Rejects any pattern with a bit set in 0x0001FFFF, because encoding fills those bits from
      // the AI.
      if ((value.Value & BitsThatMustBeZero) != 0x00)
      {
        throw new ApciPlus.Error.InvalidCanIdPatternException(
          "Invalid CAN ID pattern set. Only bits 17-28 are significant.");
      }
      this.pattern = value;
    }
  }

  public Iso15765NormalExtendedAddressFormat(Identifier pattern)
  {
    this.Pattern = pattern;
  }

  public Iso15765NormalExtendedAddressFormat(Iso15765NormalExtendedAddressFormat other)
  {
    this.Pattern = other.Pattern;
  }

  public override bool Equals(Object obj)
  {
    var other = obj as Iso15765NormalExtendedAddressFormat;
    if (other == null)
    {
      return false;
    }
    return Equals(other);
  }

  public bool Equals(Iso15765NormalExtendedAddressFormat other)
  {
    // Compares patterns only. Because the object overload accepts any instance of this type, a
    // subclass instance with the same pattern also counts as equal.
    return Pattern.Equals(other.Pattern);
  }

  public override int GetHashCode()
  {
    return Pattern.GetHashCode();
  }

  private const uint MaskBit0to2 = ((uint)0x00000007);
  private const uint MaskBit3to16 = ((uint)0x0001fff8);
  private const uint MaskBit0to16 = MaskBit0to2 | MaskBit3to16;
  private const uint MaskBit17 = ((uint)0x00010000);
  private const uint MaskBit18to28 = ((uint)0x1ffe0000);
  private const uint MaskBit29 = ((uint)0x20000000);
  private const uint MaskBit30to31 = ((uint)0xc0000000);

  public bool TryGetAI(Identifier canId, byte[] canData, out AI ai)
  {
    ai = new AI();

    if (canId.ExtensionFlag == 0x00)
    {
      return false;
    }
    // The combined mask is 0xFFFE0000, so every bit from bit 17 upward must match the pattern
    // value exactly.
    if ((canId.Value & (MaskBit18to28 | MaskBit29 | MaskBit30to31)) != Pattern.Value)
    {
      return false;
    }
    var sa = (byte)((canId.Value & MaskBit8to15) >> 8);
    var ta = (byte)(canId.Value & MaskBit0to7);
    // A clear 0x00010000 bit gives TAType value 0; a set bit gives value 1.
    var taType = (TAType)((canId.Value & MaskBit17) == 0x00 ? 0x00 : 0x01);

    ai = new AI(ta, sa, taType);
    return true;
  }

  const uint MaskBit0to7 = ((uint)0x000000FF);
  const uint MaskBit8to15 = ((uint)0x0000FF00);

  public bool TryGetCanId(AI ai, out Identifier canId, out byte[] canData)
  {
    canData = Array.Empty<byte>();

    // AIs that use an extension are refused, and canData is always empty.
    if (ai.IsExtensionUsed)
    {
      canId = new Identifier();
      return false;
    }

    // Example: SA 0xF1 and TA 0x10 give 0x10F1. The pattern's extension bits are then ORed in,
    // plus 0x00010000 when the TAType value is not 0.
    UInt32 id2950bits = ai.SA | ((UInt32)ai.TA << 8);
    id2950bits |= Pattern.IdentifierExtension | (((int)ai.TAType == 0) ? 0U : MaskBit17);

    UInt16 baseIdentifier = Pattern.BaseIdentifier;
    canId = new Identifier(baseIdentifier, id2950bits);
    return true;

  }

  public virtual Iso15765Addressing AddressFormat
  {
    get { return Iso15765Addressing.Iso15765_2_NormalAddressing_29bits; }
  }

  public Iso15765AddressFilter Iso15765AddressFilter
  {
    get
    {
      // The mask covers the base identifier plus the 1 << 17 extension bit, so the filter passes
      // any SA, TA and target type under this pattern.
      var idfilter = new Iso11898CanIdentifierFilter(
        new Identifier(0x7ff, (1 << 17)), /* maskid */
        Pattern);

      return new Iso15765AddressFilter(
        this.AddressFormat,
        idfilter);
    }
  }

  public virtual Object Clone()
  {
    return new Iso15765NormalExtendedAddressFormat(this);
  }

  public override string ToString()
  {
    // Example: a pattern value of 0x18DA0000 prints as "CANID=18da"; the lowest bit of the shifted
    // value is always dropped.
    return string.Format("CANID={0:x4}", ((this.pattern.Value >> 16) & 0xfffe));
  }
}
