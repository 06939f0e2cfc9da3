/*
 * Describes one EEPROM area's read and read-write passwords as high and low bytes, with a checksum
 * address.
 */
namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IDataSet1EepromPassword
{
    byte AreaNumber { get; }

    byte PasswordReadHighByte { get; }

    byte PasswordReadLowByte { get; }

    byte PasswordReadWriteHighByte { get; }

    byte PasswordReadWriteLowByte { get; }

    uint ChecksumAddress { get; }
}
