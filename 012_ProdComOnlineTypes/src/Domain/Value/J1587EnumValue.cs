/*
 * One J1587 enum entry: a byte code, an integer value code and a string identifier.
 */
namespace ProdComOnline.Types.Domain.Value
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class J1587EnumValue : ValueObjectBase<J1587EnumValue, IJ1587EnumValue>, IJ1587EnumValue, IEquatable<IJ1587EnumValue>
  {
    public byte EnumCode
    {
      get;
      set;
    }

    public int EnumValueCode
    {
      get;
      set;
    }

    public string Identifier
    {
      get;
      set;
    }
  }
}
