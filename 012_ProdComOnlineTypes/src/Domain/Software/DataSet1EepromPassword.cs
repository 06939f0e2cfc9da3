/*
 * Holds one EEPROM password entry: an area number, read and read-write passwords each split into
 * high and low bytes, and a checksum address. DataSet1 keys these entries by byte.
 */
namespace ProdComOnline.Types.Domain.Software
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class DataSet1EepromPassword : ValueObjectBase<DataSet1EepromPassword, IDataSet1EepromPassword>, IDataSet1EepromPassword, IEquatable<IDataSet1EepromPassword>
  {
    public byte AreaNumber
    {
      get;
      set;
    }

    public byte PasswordReadHighByte
    {
      get;
      set;
    }

    public byte PasswordReadLowByte
    {
      get;
      set;
    }

    public byte PasswordReadWriteHighByte
    {
      get;
      set;
    }

    public byte PasswordReadWriteLowByte
    {
      get;
      set;
    }

    public uint ChecksumAddress
    {
      get;
      set;
    }
  }
}
