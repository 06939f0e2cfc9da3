/*
 * Lookups for value records: a unit by unit code and quantity code, and an enum caption and its
 * values by enum code.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

public interface IGlobalData
{
    Architecture.ValueRecord.Unit GetUnit(byte unitCode, byte quantityCode);

    string GetEnumCaption(int enumCode);

    List<EnumValue> GetEnumValues(int enumCode);
}
