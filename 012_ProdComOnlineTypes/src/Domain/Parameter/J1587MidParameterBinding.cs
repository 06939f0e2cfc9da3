/*
 * Binds a parameter code to a J1587 MID number, an address, an area number and a display
 * condition. J1587MainSoftware groups lists of these under a byte key.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class J1587MidParameterBinding : ValueObjectBase<J1587MidParameterBinding, IJ1587MidParameterBinding>, IJ1587MidParameterBinding, IEquatable<IJ1587MidParameterBinding>
  {
    public byte MidNumber
    {
      get;
      set;
    }

    public string ParameterCode
    {
      get;
      set;
    }

    public int Address
    {
      get;
      set;
    }

    public byte AreaNumber
    {
      get;
      set;
    }

    public string DisplayCondition
    {
      get;
      set;
    }
  }
}
