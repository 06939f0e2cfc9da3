/*
 * Normal addressing with the pattern fixed to base 0x636 and extension bit 1 << 17. All encoding
 * and decoding comes from the base class; only the reported AddressFormat differs, and Clone is
 * overridden so a copy keeps this subtype.
 */
using System;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

internal class Iso15765NormalFixedAddressFormat : Iso15765NormalExtendedAddressFormat
{
  public Iso15765NormalFixedAddressFormat()
    : base(new Identifier(0x636, 1 << 17))
  {
  }

  public Iso15765NormalFixedAddressFormat(Iso15765NormalFixedAddressFormat other)
    : base(other)
  {
  }

  public override Iso15765Addressing AddressFormat
  {
    get { return Iso15765Addressing.Iso15765_2_NormalFixedAddressing_29bits; }
  }

  public override Object Clone()
  {
    return new Iso15765NormalFixedAddressFormat(this);
  }
}
