/*
 * Holds a RAM read-write password as a high byte and a low byte.
 */
namespace ProdComOnline.Types.Domain.Software
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class DataSet1RamPassword : ValueObjectBase<DataSet1RamPassword, IDataSet1RamPassword>, IDataSet1RamPassword, IEquatable<IDataSet1RamPassword>
  {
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
  }
}
