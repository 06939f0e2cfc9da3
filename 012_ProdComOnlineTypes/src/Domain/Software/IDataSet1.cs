/*
 * Password and buffer layout for data set 1: one RAM read-write pair, one flash read pair, EEPROM
 * passwords per byte key, a part number and a raw byte buffer.
 */
namespace ProdComOnline.Types.Domain.Software;

public interface IDataSet1EepromPassword : IEquatable<IDataSet1EepromPassword>
{
  byte AreaNumber { get; }

  /// <summary>
  /// Each password is split into a high byte and a low byte.
  /// </summary>
  byte PasswordReadHighByte { get; }

  byte PasswordReadLowByte { get; }

  byte PasswordReadWriteHighByte { get; }

  byte PasswordReadWriteLowByte { get; }

  uint ChecksumAddress { get; }
}

public interface IDataSet1FlashPassword : IEquatable<IDataSet1FlashPassword>
{
  byte PasswordReadHighByte { get; }

  byte PasswordReadLowByte { get; }
}

public interface IDataSet1RamPassword : IEquatable<IDataSet1RamPassword>
{
  byte PasswordReadWriteHighByte { get; }

  byte PasswordReadWriteLowByte { get; }
}

public interface IDataSet1 : IEquatable<IDataSet1>
{
  uint PartNumber { get; }

  IDataSet1RamPassword RamPassword { get; }

  IDataSet1FlashPassword FlashPassword { get; }

  /// <summary>
  /// Byte keys allow at most 256 EEPROM entries.
  /// </summary>
  IReadOnlyDictionary<byte, IDataSet1EepromPassword> EepromPasswords { get; }

  byte[] Buffer { get; }
}
