/*
 * Describes a data set by part number. It holds a RAM and a flash password, plus EEPROM passwords
 * keyed by a byte.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IDataSet1
{
    uint PartNumber { get; }

    IDataSet1RamPassword RamPassword { get; }

    IDataSet1FlashPassword FlashPassword { get; }

    IReadOnlyDictionary<byte, IDataSet1EepromPassword> EepromPasswords { get; }
}
