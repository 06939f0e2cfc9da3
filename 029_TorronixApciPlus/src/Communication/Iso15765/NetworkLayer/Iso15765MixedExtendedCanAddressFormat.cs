/*
 * Encodes and decodes mixed-addressing identifiers on 29-bit CAN. The identifier's top bits are
 * checked against the base 0x733, a type sits in the 0x00030000 bits, TA sits in the low byte and
 * SA in the byte above it. The address extension travels as the first data byte. The class holds
 * no state, so all its instances are equal and share one hash code.
 */
using System;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

internal class Iso15765MixedExtendedCanAddressFormat : IIso15765AddressFormat, ICloneable
{
  public Iso15765MixedExtendedCanAddressFormat()
  {
  }

  public Iso15765MixedExtendedCanAddressFormat(Iso15765MixedExtendedCanAddressFormat other)
  {
  }

  public override bool Equals(Object obj)
  {
    var other = obj as Iso15765MixedExtendedCanAddressFormat;
    if (other == null)
    {
      return false;
    }
    return Equals(other);
  }

  public bool Equals(Iso15765MixedExtendedCanAddressFormat other)
  {
    return true;
  }

  public override int GetHashCode()
  {
    return this.GetType().GetHashCode();
  }

  // BEGIN IIso15765AddressFormat

  public bool TryGetAI(Identifier canId, byte[] canData, out AI ai)
  {
    // Rejects standard identifiers, frames with no data byte for the AE, any base other than 0x733
    // in the masked top bits, and any type other than 1 or 2. Type 2 yields TAType value 0 and
    // type 1 yields value 1.
    ai = new AI();

    if (canId.ExtensionFlag == 0x00)
    {
      return false;
    }
    if (canData == null || canData.Length < 1)
    {
      return false;
    }
    if ((canId.Value & MaskBase__Bit18to31) != ((uint)0x733 << 18))
    {
      return false;
    }
    var sa = (byte)((canId.Value & MaskSa__Bit8to15) >> 8);
    var ta = (byte)(canId.Value & MaskTa__Bit0to7);
    var type = (byte)((canId.Value & MaskType__Bit2_3) >> 16);
    if ((type != 0x01) && (type != 0x02))
    {
      return false; // Not implemented
    }
    var taType = (TAType)((type == 0x02) ? 0x00 : 0x01);

    var ae = canData[0];

    ai = new AI(ta, sa, taType, ae);
    return true;
  }

  public bool TryGetCanId(AI ai, out Identifier canId, out byte[] canData)
  {
    if (ai.IsExtensionUsed == false)
    {
      canId = new Identifier();
      canData = Array.Empty<byte>();
      return false;
    }

    // Example: SA 0xF1, TA 0x10 and a physical target give 0xF1 | 0x1000 | (2 << 16) = 0x000210F1.
    // Any other target type puts 1 in the type field.
    UInt32 id = (UInt32)((ai.SA & 0xff)
      | ((ai.TA & 0xff) << 8)
      | (((ai.TAType == TAType.Physical) ? 2U : 1U) << 16));

    const UInt16 baseIdentifier = 0x733;
    canId = new Identifier(baseIdentifier, id);

    // The AE is returned as a one-byte payload, separate from the identifier.
    canData = new byte[] { (byte)ai.AE };
    return true;
  }

  public Iso15765Addressing AddressFormat
  {
    get { return Iso15765Addressing.Iso15765_2_MixedAddressing_29bits; }
  }

  // END IIso15765AddressFormat

  //                                     1111 1111 1111 1100 0000 0000 0000 0000
  private const uint MaskBase__Bit18to31 = ((uint)0xFFFC0000);
  //                                        1111 1111 0000 0000
  private const uint MaskSa__Bit8to15 = ((uint)0x0000FF00);
  //                                                        1111 1111
  private const uint MaskTa__Bit0to7 = ((uint)0x000000FF);
  //                                   0011 0000 0000 0000 0000
  private const uint MaskType__Bit2_3 = ((uint)0x00030000);

  public Iso15765AddressFilter Iso15765AddressFilter
  {
    get
    {
      // Passes identifiers whose base, under mask 0x7FF, equals 0x733; the byte filter is built
      // with zero for both arguments.
      var idfilter = new Iso11898CanIdentifierFilter(
        new Identifier(0x7ff, 0),
        new Identifier(0x733, 0));

      var bytefilter = new ByteFilter(0, 0);

      return new Iso15765AddressFilter(
        this.AddressFormat,
        idfilter,
        bytefilter);
    }
  }

  public Object Clone()
  {
    return new Iso15765MixedExtendedCanAddressFormat(this);
  }

  public override string ToString()
  {
    return string.Format("MIXED");
  }

}
