/*
 * Holds the data-identifier binding of a parameter: byte order, a 16-bit identifier, separate read
 * and read-write access levels, and a data size.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class DidParameterBinding : ValueObjectBase<DidParameterBinding, IDidParameterBinding>, IDidParameterBinding, IEquatable<IDidParameterBinding>
  {
    public bool IsBigEndian
    {
      get;
      set;
    }

    public ushort DataIdentifier
    {
      get;
      set;
    }

    public byte ReadAccessLevel
    {
      get;
      set;
    }

    public byte ReadWriteAccessLevel
    {
      get;
      set;
    }

    /// <summary>
    /// Unsigned 32-bit, so a size can never be negative.
    /// </summary>
    public uint DidDataSize
    {
      get;
      set;
    }
  }
}
