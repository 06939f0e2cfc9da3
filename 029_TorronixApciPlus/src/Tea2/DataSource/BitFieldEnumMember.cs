/*
 * Describes a bit-field member that carries an enum code, its caption, and the enum values it can
 * take.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2.ValueRecord;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public class BitFieldEnumMember : BitFieldMember
    {
        public int EnumCode { get; set; }
        public string EnumCaption { get; set; } // Connected to EnumCode
        public IEnumerable<EnumValue> EnumValues { get; set; }
    }
}
