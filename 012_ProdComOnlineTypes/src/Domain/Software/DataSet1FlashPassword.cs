/*
 * Holds a flash read password as a high byte and a low byte.
 */
namespace ProdComOnline.Types.Domain.Software
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class DataSet1FlashPassword : ValueObjectBase<DataSet1FlashPassword, IDataSet1FlashPassword>, IDataSet1FlashPassword, IEquatable<IDataSet1FlashPassword>
  {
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
  }
}
