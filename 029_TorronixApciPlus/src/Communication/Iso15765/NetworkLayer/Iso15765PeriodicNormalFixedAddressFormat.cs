/*
 * Encodes and decodes the periodic identifiers used with normal fixed addressing on 29-bit CAN.
 * Decoding accepts an extended identifier whose masked upper bits fall in a fixed window starting
 * at base 0x7D0. It takes SA and TA from the two low bytes and always reports a physical target.
 * Encoding builds the same layout with base 0x7D0. The class holds no state, so all its instances
 * are equal.
 */
using System;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

internal class Iso15765PeriodicNormalFixedAddressFormat : IIso15765AddressFormat, ICloneable
{
  public Iso15765PeriodicNormalFixedAddressFormat()
  {
  }

  public Iso15765PeriodicNormalFixedAddressFormat(Iso15765PeriodicNormalFixedAddressFormat other)
  {
  }

  public override bool Equals(Object obj)
  {
    var other = obj as Iso15765PeriodicNormalFixedAddressFormat;
    if (other == null)
    {
      return false;
    }
    return Equals(other);
  }

  public bool Equals(Iso15765PeriodicNormalFixedAddressFormat other)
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
    // The value is masked with 0x1FFF0000 and compared against both bounds inclusively. The lower
    // bound is (0x7D0 << 18) | (1 << 17) = 0x1F420000; the upper bound is (0x7DF << 18) | (1 <<
    // 17) | (1 << 16) = 0x1F7F0000.
    ai = new AI();

    if (canId.ExtensionFlag == 0x00)
    {
      return false;
    }
    if ((canId.Value & (MaskBit18to28 | MaskBit17)) < ((0x7D0 << 18) | (1 << 17)))
    {
      return false;
    }
    if ((canId.Value & (MaskBit18to28 | MaskBit17)) > ((0x7DF << 18) | (1 << 17) | (1 << 16)))
    {
      return false;
    }
    var sa = (byte)((canId.Value & MaskBit8to15) >> 8);
    var ta = (byte)(canId.Value & MaskBit0to7);
    // Every decoded AI is marked physical; no bit of the identifier selects another target type.
    var taType = TAType.Physical;

    ai = new AI(ta, sa, taType);
    return true;
  }

  public bool TryGetCanId(AI ai, out Identifier canId, out byte[] canData)
  {
    canData = Array.Empty<byte>();

    if (ai.IsExtensionUsed)
    {
      canId = new Identifier();
      return false;
    }

    // Only physical targets can be encoded; any other type fails with an empty identifier.
    if (ai.TAType != TAType.Physical)
    {
      canId = new Identifier();
      return false;
    }

    // Example: SA 0xF1 and TA 0x10 give 0xF1 + 0x1000 + 0x20000 = 0x000210F1. Addition acts like
    // OR here because the three parts never overlap.
    UInt32 id2950bits = (UInt32)ai.SA + ((UInt32)ai.TA << 8) + (1 << 17);

    UInt16 baseIdentifier = 0x7D0;
    canId = new Identifier(baseIdentifier, id2950bits);

    return true;

  }

  public Iso15765Addressing AddressFormat
  {
    get { return Iso15765Addressing.Iso15765_2_NormalFixedAddressing_29bits; }
  }

  // END IIso15765AddressFormat

  const uint MaskBit0to7 = ((uint)0x000000FF);
  const uint MaskBit8to15 = ((uint)0x0000FF00);

  const uint MaskBit17 = ((uint)0x00010000);
  const uint MaskBit18to28 = ((uint)0x1ffe0000);

  public Iso15765AddressFilter Iso15765AddressFilter
  {
    get
    {
      // Mask 0x7F0 with value 0x7D0 passes base identifiers 0x7D0 through 0x7DF.
      var idfilter = new Iso11898CanIdentifierFilter(
        new Identifier(0x7F0, 0),
        new Identifier(0x7D0, 0));

      return new Iso15765AddressFilter(
        this.AddressFormat,
        idfilter);
    }
  }

  public Object Clone()
  {
    return new Iso15765PeriodicNormalFixedAddressFormat(this);
  }

  public override string ToString()
  {
    return string.Format("PERIODIC");
  }

}
